// Stand-in for Rewired's ReInput (Rewired): the input system's players, controllers, actions and saved user data.
// Actions (id name, type, map category), ids in this order:
//  0 Boost  1 Gesture  2 HideUI(Spectator)  3 LockOn  4 MoveX(Axis)  5 MoveZ(Axis)  6 NextTarget  7 OpenMenu
//  8 OpenMenu0(Spectator)  9 PanCameraX(Axis)  10 PanCameraY(Axis)  11 PrevTarget  12-14 SwitchCamera1-3(Spectator)
//  15 SwitchCameraUp(Spectator)  16 SwitchCameraDown(Spectator)  17-20 SwitchTarget1-4(Spectator)
//  21 SwitchTargetUp(Spectator)  22 SwitchTargetDown(Spectator)  23 UICancel(Menu)  24 UIMoreInfo(Menu)  25 UIMoveUp(Menu)
//  26 UIMoveDown(Menu)  27 UIMoveLeft(Menu)  28 UIMoveRight(Menu)  29 UINextItem(Menu)  30 UIPreviousItem(Menu)
//  31 UISelect(Menu)  32 UIStart(Menu)  33 UISubmit(Menu)  34 UseWeaponBack  35 UseWeaponLeft  36 UseWeaponLeftSpecial
//  37 UseWeaponRight  38 UseWeaponRightSpecial  39 UseWeaponShoulder. Unmarked: Button, category "Default".
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rewired
{
    public enum UpdateLoopType { Update }

    public enum InputActionEventType { Update, ButtonJustPressed, ButtonPressed, ButtonJustReleased, ButtonPressedForTime }

    public enum ControllerType { Keyboard = 0, Mouse = 1, Joystick = 2 }

    public enum AxisRange { Full, Positive, Negative }

    public enum InputActionType { Axis, Button }

    public enum Pole { Positive, Negative }

    public class InputAction
    {
        public int id { get; internal set; }
        public string name { get; internal set; }
        public InputActionType type { get; internal set; }
        internal string category;
    }

    public class ControllerStatusChangedEventArgs : EventArgs
    {
        public int controllerId { get; internal set; }
        public ControllerType controllerType { get; internal set; }
        public string name { get; internal set; }
    }

    public static class ReInput
    {
        /// <summary>
        /// Always true here, since nothing needs to initialize; in Rewired it stays false until the
        /// Rewired Input Manager has initialized, so code that waits on it never waits in this
        /// stub.
        /// </summary>
        public static bool isReady => true;
        public static PlayerHelper players { get; } = new PlayerHelper();
        public static ControllerHelper controllers { get; } = new ControllerHelper();
        public static MappingHelper mapping { get; } = new MappingHelper();
        public static UserDataStore userDataStore { get; } = new UserDataStore();

        public static event Action<ControllerStatusChangedEventArgs> ControllerConnectedEvent;
        public static event Action<ControllerStatusChangedEventArgs> ControllerDisconnectedEvent;

        internal static void RaiseStatus(Controller c, bool connected)
        {
            var args = new ControllerStatusChangedEventArgs { controllerId = c.id, controllerType = c.type, name = c.name };
            (connected ? ControllerConnectedEvent : ControllerDisconnectedEvent)?.Invoke(args);
        }

        internal static void ClearEvents()
        {
            ControllerConnectedEvent = null;
            ControllerDisconnectedEvent = null;
        }

        public sealed class PlayerHelper
        {
            public Player GetPlayer(int playerId)
            {
                return playerId == InputHost.SystemPlayerId ? InputHost.system : InputHost.players.FirstOrDefault(p => p.id == playerId);
            }

            public IList<Player> GetPlayers(bool includeSystemPlayer = false)
            {
                var list = new List<Player>(InputHost.players);
                if (includeSystemPlayer) list.Add(InputHost.system);
                return list;
            }

            public Player GetSystemPlayer()
            {
                return InputHost.system;
            }
        }

        public sealed class ControllerHelper
        {
            public IEnumerable<Controller> Controllers => InputHost.connected.ToArray();
            public int joystickCount => InputHost.connected.Count(c => c.type == ControllerType.Joystick);

            public Controller[] GetControllers(ControllerType type)
            {
                return InputHost.connected.Where(c => c.type == type).ToArray();
            }

            public ControllerType GetLastActiveControllerType()
            {
                return InputHost.lastActiveType;
            }
        }

        public sealed class MappingHelper
        {
            internal static readonly InputAction[] Actions = BuildActions();

            public InputAction GetAction(int actionId)
            {
                return actionId >= 0 && actionId < Actions.Length ? Actions[actionId] : null;
            }

            public InputAction GetAction(string name)
            {
                return Actions.FirstOrDefault(a => a.name == name);
            }

            /// <summary>
            /// The actions are fixed in code, with their type and category taken from name
            /// prefixes, whereas Rewired reads them from the actions defined in the Rewired Input
            /// Manager.
            /// </summary>
            private static InputAction[] BuildActions()
            {
                string[] names =
                {
                    "Boost", "Gesture", "HideUI", "LockOn", "MoveX", "MoveZ", "NextTarget", "OpenMenu", "OpenMenu0", "PanCameraX",
                    "PanCameraY", "PrevTarget", "SwitchCamera1", "SwitchCamera2", "SwitchCamera3", "SwitchCameraUp", "SwitchCameraDown",
                    "SwitchTarget1", "SwitchTarget2", "SwitchTarget3", "SwitchTarget4", "SwitchTargetUp", "SwitchTargetDown",
                    "UICancel", "UIMoreInfo", "UIMoveUp", "UIMoveDown", "UIMoveLeft", "UIMoveRight", "UINextItem", "UIPreviousItem",
                    "UISelect", "UIStart", "UISubmit", "UseWeaponBack", "UseWeaponLeft", "UseWeaponLeftSpecial", "UseWeaponRight",
                    "UseWeaponRightSpecial", "UseWeaponShoulder"
                };
                return names.Select((n, i) => new InputAction
                {
                    id = i,
                    name = n,
                    type = n.StartsWith("Move") || n.StartsWith("PanCamera") ? InputActionType.Axis : InputActionType.Button,
                    category = n.StartsWith("UI") ? "Menu" : n.StartsWith("Switch") || n == "HideUI" || n == "OpenMenu0" ? "Spectator" : "Default"
                }).ToArray();
            }
        }

        public sealed class UserDataStore
        {
            public void Save()
            {
                foreach (Player p in ReInput.players.GetPlayers(true))
                {
                    foreach (ControllerMap m in p.controllers.maps.list) PlayerPrefs.SetString(m.SaveKey(p.id), m.Serialize());
                }
                PlayerPrefs.Save();
            }
        }
    }
}
