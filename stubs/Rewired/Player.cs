// Stand-in for Rewired's Player (Rewired): one input user with its action values, event delegates, controllers and maps.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rewired
{
    public struct InputActionEventData
    {
        private readonly Player owner;

        internal InputActionEventData(Player owner, int actionId)
        {
            this.owner = owner;
            this.actionId = actionId;
        }

        public int actionId { get; }
        public string actionName => ReInput.mapping.GetAction(actionId).name;

        public float GetAxis()
        {
            return owner.values[actionId];
        }
    }

    public class Player
    {
        private sealed class Handler
        {
            public Action<InputActionEventData> callback;
            public InputActionEventType type;
            public int actionId;
            public float time;
        }

        private readonly List<Handler> handlers = new List<Handler>();
        private readonly float[] previous, pressedAt;
        internal readonly float[] raw, values;
        internal readonly Controller[] sources;

        public int id { get; }
        public string name { get; }
        public ControllerHelper controllers { get; }

        internal Player(int id, string name)
        {
            this.id = id;
            this.name = name;
            int n = ReInput.MappingHelper.Actions.Length;
            raw = new float[n];
            values = new float[n];
            previous = new float[n];
            pressedAt = new float[n];
            sources = new Controller[n];
            controllers = new ControllerHelper(this);
        }

        public bool GetButton(string actionName)
        {
            int a = Index(actionName);
            return a >= 0 && values[a] != 0f;
        }

        public bool GetButtonDown(string actionName)
        {
            int a = Index(actionName);
            return a >= 0 && values[a] != 0f && previous[a] == 0f;
        }

        /// <summary>
        /// The updateLoop argument is ignored and every delegate fires from the host's single Tick,
        /// whereas Rewired uses it to choose which update loop raises the event.
        /// </summary>
        public void AddInputEventDelegate(Action<InputActionEventData> callback, UpdateLoopType updateLoop, InputActionEventType eventType, string actionName, float time = 0f)
        {
            int a = Index(actionName);
            if (a >= 0) handlers.Add(new Handler { callback = callback, type = eventType, actionId = a, time = time });
        }

        public void AddInputEventDelegate(Action<InputActionEventData> callback, UpdateLoopType updateLoop, string actionName)
        {
            AddInputEventDelegate(callback, updateLoop, InputActionEventType.Update, actionName);
        }

        public void RemoveInputEventDelegate(Action<InputActionEventData> callback)
        {
            handlers.RemoveAll(h => h.callback == callback);
        }

        private static int Index(string actionName)
        {
            InputAction action = ReInput.mapping.GetAction(actionName);
            if (action == null) Debug.LogError("Rewired: The Action \"" + actionName + "\" does not exist.");
            return action == null ? -1 : action.id;
        }

        internal void Tick(float now)
        {
            for (int a = 0; a < raw.Length; a++)
            {
                previous[a] = values[a];
                values[a] = raw[a] != 0f && Live(a) ? raw[a] : 0f;
                if (values[a] != 0f && previous[a] == 0f) pressedAt[a] = now;
            }
            foreach (Handler h in handlers.ToArray())
            {
                if (!handlers.Contains(h)) continue;
                float v = values[h.actionId], p = previous[h.actionId];
                bool fire = h.type == InputActionEventType.Update
                    || h.type == InputActionEventType.ButtonJustPressed && v != 0f && p == 0f
                    || h.type == InputActionEventType.ButtonPressed && v != 0f
                    || h.type == InputActionEventType.ButtonJustReleased && v == 0f && p != 0f
                    || h.type == InputActionEventType.ButtonPressedForTime && v != 0f && now - pressedAt[h.actionId] >= h.time - 1e-4f;
                if (!fire) continue;
                try
                {
                    h.callback(new InputActionEventData(this, h.actionId));
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        private bool Live(int actionId)
        {
            Controller c = sources[actionId];
            string category = ReInput.MappingHelper.Actions[actionId].category;
            return c != null && c.enabled && controllers.list.Contains(c)
                && controllers.maps.list.Exists(m => m.enabled && m.controllerType == c.type && m.controllerId == c.id && m.category == category);
        }

        public sealed class ControllerHelper
        {
            private static readonly string[] PadMaps = { "Default/GamepadA", "Default/GamepadB", "Default/GamepadC", "Menu/Default", "Spectator/Default" };
            private static readonly string[] KeyMaps = { "Default/Default", "Menu/Default", "Spectator/Default" };

            internal readonly List<Controller> list = new List<Controller>();

            public MapHelper maps { get; }
            public IEnumerable<Controller> Controllers => list.ToArray();
            public IList<Joystick> Joysticks => list.OfType<Joystick>().ToList();
            public int joystickCount => list.Count(c => c is Joystick);

            /// <summary>
            /// Each player gets keyboard and mouse maps, and each joystick added later gets
            /// joystick maps, from the fixed category/layout lists above plus any data saved in
            /// PlayerPrefs; Rewired builds a player's maps from those set up in its Rewired Input
            /// Manager instead.
            /// </summary>
            internal ControllerHelper(Player owner)
            {
                maps = new MapHelper(owner.id);
                foreach (ControllerType type in new[] { ControllerType.Keyboard, ControllerType.Mouse }) maps.Create(type, 0, KeyMaps);
            }

            public Controller GetLastActiveController()
            {
                return list.Where(c => c.activeStamp > 0).OrderByDescending(c => c.activeStamp).FirstOrDefault();
            }

            public Controller GetController(ControllerType type, int controllerId)
            {
                return list.FirstOrDefault(c => c.type == type && c.id == controllerId);
            }

            internal void Add(Controller c)
            {
                list.Add(c);
                if (c is Joystick) maps.Create(c.type, c.id, PadMaps);
            }

            internal void Remove(Controller c)
            {
                list.Remove(c);
                if (c is Joystick) maps.list.RemoveAll(m => m.controllerType == ControllerType.Joystick && m.controllerId == c.id);
            }

            public sealed class MapHelper
            {
                private readonly int playerId;
                internal readonly List<ControllerMap> list = new List<ControllerMap>();

                internal MapHelper(int playerId)
                {
                    this.playerId = playerId;
                }

                public ControllerMap GetMap(ControllerType controllerType, int controllerId, string categoryName, string layoutName)
                {
                    return list.FirstOrDefault(m => m.controllerType == controllerType && m.controllerId == controllerId && m.category == categoryName && m.layout == layoutName);
                }

                public void SetMapsEnabled(bool state, string categoryName)
                {
                    foreach (ControllerMap m in list)
                    {
                        if (m.category == categoryName) m.enabled = state;
                    }
                }

                public void LoadMap(ControllerType controllerType, int controllerId, string categoryName, string layoutName)
                {
                    list.Remove(GetMap(controllerType, controllerId, categoryName, layoutName));
                    list.Add(new ControllerMap(controllerType, controllerId, categoryName, layoutName, null));
                }

                internal void Create(ControllerType type, int controllerId, string[] categoryLayouts)
                {
                    foreach (string[] cl in categoryLayouts.Select(s => s.Split('/')))
                    {
                        string key = ControllerMap.Key(playerId, type, cl[0], cl[1]);
                        list.Add(new ControllerMap(type, controllerId, cl[0], cl[1], PlayerPrefs.HasKey(key) ? PlayerPrefs.GetString(key) : null));
                    }
                }
            }
        }
    }
}
