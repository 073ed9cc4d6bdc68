// Stand-in for the devices behind Rewired (Rewired): the host connects controllers and sets action values; ticked once per frame.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rewired
{
    public static class InputHost
    {
        public const int SystemPlayerId = 9999999;

        internal static readonly List<Player> players = new List<Player>();
        internal static readonly List<Controller> connected = new List<Controller>();
        internal static readonly List<InputMapper> mappers = new List<InputMapper>();
        private static readonly Dictionary<Controller, Player> unplugged = new Dictionary<Controller, Player>();
        internal static Player system;
        internal static ControllerType lastActiveType;
        private static int nextJoystickId, stamp;

        public static Keyboard Keyboard { get; private set; }
        public static Mouse Mouse { get; private set; }

        static InputHost()
        {
            EngineHost.OnReset += Reset;
            Reset();
        }

        public static void Reset()
        {
            players.Clear();
            connected.Clear();
            mappers.Clear();
            unplugged.Clear();
            ReInput.ClearEvents();
            lastActiveType = ControllerType.Keyboard;
            nextJoystickId = stamp = 0;
            // Five players, Player0 to Player4, are always created here; Rewired creates the
            // players defined in its Input Manager.
            for (int i = 0; i <= 4; i++) players.Add(new Player(i, "Player" + i));
            system = new Player(SystemPlayerId, "System");
            Keyboard = new Keyboard();
            Mouse = new Mouse();
            Connect(Keyboard);
            Connect(Mouse);
            EngineHost.OnFrame -= Tick;
            EngineHost.OnFrame += Tick;
        }

        public static Joystick ConnectJoystick(string name = "Gamepad")
        {
            Joystick joystick = new Joystick(nextJoystickId++, name);
            Connect(joystick);
            return joystick;
        }

        public static void Reconnect(int joystickId)
        {
            Controller joystick = unplugged.Keys.FirstOrDefault(c => c is Joystick && c.id == joystickId);
            if (joystick != null) Connect(joystick);
        }

        public static void Connect(Controller controller)
        {
            if (connected.Contains(controller)) return;
            connected.Add(controller);
            if (controller is Joystick)
            {
                Player owner;
                // Joysticks go to the first player above Player0 without one, and keyboard and
                // mouse always go to Player1 and the system player; in Rewired this follows the
                // Input Manager's assignment settings.
                if (!unplugged.TryGetValue(controller, out owner)) owner = players.FirstOrDefault(p => p.id > 0 && p.controllers.joystickCount == 0);
                unplugged.Remove(controller);
                owner?.controllers.Add(controller);
            }
            else
            {
                players[1].controllers.Add(controller);
                system.controllers.Add(controller);
            }
            ReInput.RaiseStatus(controller, true);
        }

        public static void Disconnect(Controller controller)
        {
            if (!connected.Remove(controller)) return;
            unplugged[controller] = players.FirstOrDefault(p => p.controllers.list.Contains(controller));
            foreach (Player p in ReInput.players.GetPlayers(true)) p.controllers.Remove(controller);
            ReInput.RaiseStatus(controller, false);
        }

        public static void SetButton(int playerId, string action, bool pressed, Controller from = null)
        {
            SetAxis(playerId, action, pressed ? 1f : 0f, from);
        }

        public static void SetAxis(int playerId, string action, float value, Controller from = null)
        {
            Player p = ReInput.players.GetPlayer(playerId);
            int a = ReInput.mapping.GetAction(action).id;
            from = from ?? p.controllers.Joysticks.FirstOrDefault() ?? p.controllers.GetController(ControllerType.Keyboard, 0);
            p.raw[a] = value;
            p.sources[a] = from;
            if (value == 0f || from == null) return;
            from.activeStamp = ++stamp;
            lastActiveType = from.type;
        }

        public static void MapNextInput(ControllerType type, string elementName)
        {
            foreach (InputMapper m in mappers.ToArray())
            {
                if (mappers.Contains(m) && m.Map(type, elementName)) return;
            }
        }

        private static void Tick()
        {
            foreach (InputMapper m in mappers.ToArray()) m.Tick(Time.unscaledDeltaTime);
            foreach (Player p in ReInput.players.GetPlayers(true)) p.Tick(Time.unscaledTime);
        }
    }
}
