// Stand-in for Rewired's controllers and controller maps (Rewired): devices, their maps and the action element maps in them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rewired
{
    public class Controller
    {
        public int id { get; }
        public ControllerType type { get; }
        public string name { get; }
        public bool enabled { get; set; } = true;
        internal int activeStamp;

        internal Controller(ControllerType type, int id, string name)
        {
            this.type = type;
            this.id = id;
            this.name = name;
        }
    }

    public sealed class Joystick : Controller
    {
        internal Joystick(int id, string name) : base(ControllerType.Joystick, id, name) { }
    }

    public sealed class Keyboard : Controller
    {
        internal Keyboard() : base(ControllerType.Keyboard, 0, "Keyboard") { }
    }

    public sealed class Mouse : Controller
    {
        internal Mouse() : base(ControllerType.Mouse, 0, "Mouse") { }
    }

    public class ActionElementMap
    {
        private static int nextId;

        public int id { get; } = ++nextId;
        public int actionId { get; internal set; }
        public int elementIdentifierId { get; internal set; }
        public string elementIdentifierName { get; internal set; }
        public AxisRange axisRange { get; internal set; }
        public Pole axisContribution { get; internal set; }
        public ControllerMap controllerMap { get; internal set; }

        public bool ShowInField(AxisRange fieldAxisRange)
        {
            if (ReInput.mapping.GetAction(actionId).type == InputActionType.Button) return true;
            if (axisRange == AxisRange.Full) return fieldAxisRange == AxisRange.Full;
            return fieldAxisRange == (axisContribution == Pole.Negative ? AxisRange.Negative : AxisRange.Positive);
        }
    }

    public class ControllerMap
    {
        private static readonly string[] MouseElements = { "Mouse Horizontal", "Mouse Vertical", "Mouse Wheel", "Left Mouse Button", "Right Mouse Button", "Mouse Button 3" };
        private static readonly string[] JoystickElements =
        {
            "Left Stick X", "Left Stick Y", "Right Stick X", "Right Stick Y", "A", "B", "X", "Y", "Left Shoulder", "Right Shoulder",
            "Left Trigger +", "Right Trigger +", "Back", "Start", "Left Stick Button", "Right Stick Button", "D-Pad Up", "D-Pad Down", "D-Pad Left", "D-Pad Right"
        };
        private static readonly string[] KeyboardDefaults =
        {
            "MoveX+D", "MoveX-A", "MoveZ+W", "MoveZ-S", "Boost+Space", "LockOn+LeftShift", "NextTarget+E", "PrevTarget+Q", "Gesture+G",
            "OpenMenu+Escape", "UseWeaponShoulder+F", "UseWeaponBack+R", "UseWeaponLeftSpecial+Z", "UseWeaponRightSpecial+C"
        };
        private static readonly string[] MouseDefaults = { "UseWeaponLeft+Left Mouse Button", "UseWeaponRight+Right Mouse Button", "PanCameraX=Mouse Horizontal", "PanCameraY=Mouse Vertical" };
        private static readonly string[] JoystickDefaults =
        {
            "MoveX=Left Stick X", "MoveZ=Left Stick Y", "PanCameraX=Right Stick X", "PanCameraY=Right Stick Y", "Boost+A", "UseWeaponShoulder+X",
            "UseWeaponBack+B", "Gesture+Y", "UseWeaponLeft+Left Shoulder", "UseWeaponRight+Right Shoulder", "UseWeaponLeftSpecial+Left Trigger +",
            "UseWeaponRightSpecial+Right Trigger +", "LockOn+Right Stick Button", "OpenMenu+Start", "NextTarget+D-Pad Right", "PrevTarget+D-Pad Left"
        };

        private readonly List<ActionElementMap> elements = new List<ActionElementMap>();
        internal readonly string category, layout;

        public ControllerType controllerType { get; }
        public int controllerId { get; }
        public bool enabled { get; set; } = true;

        internal ControllerMap(ControllerType type, int controllerId, string category, string layout, string saved)
        {
            controllerType = type;
            this.controllerId = controllerId;
            this.category = category;
            this.layout = layout;
            if (saved != null)
            {
                foreach (string[] f in saved.Split('|', StringSplitOptions.RemoveEmptyEntries).Select(e => e.Split(',', 5)))
                {
                    Add(int.Parse(f[0]), int.Parse(f[1]), f[4], (AxisRange)int.Parse(f[2]), (Pole)int.Parse(f[3]));
                }
                return;
            }
            // Default maps here come only from the fixed string lists above, and only for the
            // category named Default; Rewired builds them from the maps set up in its Input
            // Manager.
            if (category != "Default") return;
            foreach (string d in type == ControllerType.Keyboard ? KeyboardDefaults : type == ControllerType.Mouse ? MouseDefaults : JoystickDefaults)
            {
                int at = d.IndexOfAny(new[] { '+', '-', '=' });
                string element = d.Substring(at + 1);
                Add(ReInput.mapping.GetAction(d.Substring(0, at)).id, ElementId(type, element), element,
                    d[at] == '=' ? AxisRange.Full : AxisRange.Positive, d[at] == '-' ? Pole.Negative : Pole.Positive);
            }
        }

        public ActionElementMap[] GetElementMaps()
        {
            return elements.ToArray();
        }

        public IList<ActionElementMap> GetElementMapsWithAction(int actionId)
        {
            return elements.Where(e => e.actionId == actionId).ToList();
        }

        public bool DeleteElementMap(int elementMapId)
        {
            return elements.RemoveAll(e => e.id == elementMapId) > 0;
        }

        public bool DeleteElementMapsWithAction(int actionId)
        {
            return elements.RemoveAll(e => e.actionId == actionId) > 0;
        }

        internal ActionElementMap Add(int actionId, int elementId, string elementName, AxisRange range, Pole contribution)
        {
            var map = new ActionElementMap
            {
                actionId = actionId, elementIdentifierId = elementId, elementIdentifierName = elementName,
                axisRange = range, axisContribution = contribution, controllerMap = this
            };
            elements.Add(map);
            return map;
        }

        internal bool Holds(ActionElementMap map)
        {
            return elements.Contains(map);
        }

        internal string SaveKey(int playerId)
        {
            return Key(playerId, controllerType, category, layout);
        }

        internal static string Key(int playerId, ControllerType type, string category, string layout)
        {
            return "Rewired." + playerId + "." + type + "." + category + "." + layout;
        }

        internal string Serialize()
        {
            return string.Join("|", elements.Select(e => e.actionId + "," + e.elementIdentifierId + "," + (int)e.axisRange + "," + (int)e.axisContribution + "," + e.elementIdentifierName));
        }

        internal static int ElementId(ControllerType type, string name)
        {
            if (type == ControllerType.Keyboard) return (int)Enum.Parse<KeyCode>(name);
            // Mouse and joystick element ids are positions in these fixed lists, so every joystick
            // shares one layout; Rewired takes them from each device's hardware definition.
            return Array.IndexOf(type == ControllerType.Mouse ? MouseElements : JoystickElements, name);
        }

        internal static bool IsAxis(ControllerType type, int elementId)
        {
            // Only the two sticks count as joystick axes here, so the triggers act as buttons,
            // whereas Rewired treats gamepad triggers as axes.
            return type != ControllerType.Keyboard && elementId >= 0 && elementId < (type == ControllerType.Mouse ? 3 : 4);
        }
    }
}
