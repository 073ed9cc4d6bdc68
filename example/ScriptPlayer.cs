/*
 * Runs a text script of input and inspection commands against the running game and writes the
 * results to the TextWriter given to the constructor. Play splits the script into commands and
 * hands each one to Run, which picks an action by the first word. Input commands go through
 * Rewired.InputHost, Input or UIHost, and most of them then call EngineHost.Step. The print
 * command uses Describe, which finds Assembly-CSharp types and their static Instance members by
 * reflection, then formats them with Dump and Show.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public class ScriptPlayer
{
    readonly TextWriter output;

    public ScriptPlayer(TextWriter output)
    {
        this.output = output;
    }

    public void Play(string script)
    {
        // A semicolon always ends a command, just as a newline does, so a text or type argument
        // can never contain one; a trailing '\r' is removed by the Trim below.
        foreach (string raw in script.Split(new[] { '\n', ';' }, StringSplitOptions.RemoveEmptyEntries))
        {
            string line = raw.Trim();
            // Lines that start with '#' are comments; only the first character is checked, after
            // trimming.
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Run(line);
        }
    }

    public void Run(string line)
    {
        // A missing argument word throws IndexOutOfRangeException and a bad number throws
        // FormatException; nothing here catches them, so they leave Play and stop the rest of the
        // script.
        string[] w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        // rest is everything after the first space, so internal spaces are kept: "click Main Menu"
        // gives w[1] "Main" but rest "Main Menu". Lines from Play are already trimmed, so the
        // first space ends the command word.
        string rest = w.Length > 1 ? line.Substring(line.IndexOf(' ') + 1).Trim() : "";
        switch (w[0])
        {
            case "wait":
                Wait(w[1]);
                break;
            case "until":
                // The optional third word is a time such as "30s"; the trailing 's' is stripped.
                // Without it the limit is 60.
                float limit = w.Length > 2 ? float.Parse(w[2].TrimEnd('s'), CultureInfo.InvariantCulture) : 60f;
                // The budget is limit * 60 steps, so the default of 60 allows 3600 calls to
                // EngineHost.Step. The loop ends as soon as the active scene has the wanted name;
                // when the budget runs out, no error is reported.
                for (int i = 0; i < limit * 60 && SceneManager.GetActiveScene().name != w[1]; i++) EngineHost.Step();
                break;
            case "press":
                // The button is held for one step and released for one more, so that each state
                // lasts through a step.
                Rewired.InputHost.SetButton(int.Parse(w[1]), w[2], true);
                EngineHost.Step();
                Rewired.InputHost.SetButton(int.Parse(w[1]), w[2], false);
                EngineHost.Step();
                break;
            case "hold":
                // hold and release only change the state; the button stays as set until a later
                // command changes it.
                Rewired.InputHost.SetButton(int.Parse(w[1]), w[2], true);
                break;
            case "release":
                Rewired.InputHost.SetButton(int.Parse(w[1]), w[2], false);
                break;
            case "axis":
                Rewired.InputHost.SetAxis(int.Parse(w[1]), w[2], float.Parse(w[3], CultureInfo.InvariantCulture));
                break;
            case "connect":
                int padId;
                // A purely numeric argument reconnects that id. Any other argument is a joystick
                // name, and an empty one defaults to "Gamepad".
                if (int.TryParse(rest, out padId)) Rewired.InputHost.Reconnect(padId);
                else Rewired.InputHost.ConnectJoystick(rest.Length > 0 ? rest : "Gamepad");
                break;
            case "disconnect":
                // The id is parsed inside the lambda, once per joystick checked. If no joystick
                // matches, nothing happens.
                Rewired.Controller pad = Rewired.ReInput.controllers.GetControllers(Rewired.ControllerType.Joystick).FirstOrDefault(c => c.id == int.Parse(w[1]));
                if (pad != null) Rewired.InputHost.Disconnect(pad);
                break;
            case "key":
                // Unlike move, this Enum.Parse is case-sensitive, so the KeyCode name must match
                // exactly, for example "Return".
                KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), w[1]);
                Input.SetKey(key, true);
                EngineHost.Step();
                Input.SetKey(key, false);
                EngineHost.Step();
                break;
            case "text":
                // One character is typed per step, and the spaces inside rest are typed too.
                foreach (char c in rest)
                {
                    Input.TypeText(c.ToString());
                    EngineHost.Step();
                }
                break;
            case "map":
                // rest begins with w[1], so cutting w[1].Length characters leaves the action name:
                // "map Joystick Fire Weapon" maps "Fire Weapon" for ControllerType.Joystick.
                Rewired.InputHost.MapNextInput((Rewired.ControllerType)Enum.Parse(typeof(Rewired.ControllerType), w[1]), rest.Substring(w[1].Length).Trim());
                EngineHost.Step();
                break;
            case "slide":
                // Find returns null when no object has that name, and reading its Slider then
                // throws.
                Find(w[1]).GetComponent<UnityEngine.UI.Slider>().value = float.Parse(w[2], CultureInfo.InvariantCulture);
                EngineHost.Step();
                break;
            case "click":
                UIHost.Click(Find(rest));
                EngineHost.Step();
                break;
            case "select":
                UIHost.Select(Find(rest));
                EngineHost.Step();
                break;
            case "submit":
                UIHost.Submit();
                EngineHost.Step();
                break;
            case "move":
                UIHost.Move((MoveDirection)Enum.Parse(typeof(MoveDirection), w[1], true));
                EngineHost.Step();
                break;
            case "type":
                // Uses the same prefix cut as map; with only an object name given, the text is set
                // to "".
                UIHost.SetText(Find(w[1]), w.Length > 2 ? rest.Substring(w[1].Length).Trim() : "");
                EngineHost.Step();
                break;
            case "print":
                // Only the second word is passed, so a print target cannot contain a space.
                output.WriteLine(Describe(w[1]));
                break;
            default:
                // An unknown command is reported on the output and the script goes on.
                output.WriteLine("unknown command: " + line);
                break;
        }
    }

    /// <summary>
    /// "2.5s" calls EngineHost.RunSeconds(2.5); a bare whole number such as "30" calls
    /// EngineHost.Run(30).
    /// </summary>
    static void Wait(string amount)
    {
        if (amount.EndsWith("s")) EngineHost.RunSeconds(float.Parse(amount.TrimEnd('s'), CultureInfo.InvariantCulture));
        else EngineHost.Run(int.Parse(amount));
    }

    /// <summary>
    /// GameObject.Find is tried first. The fallback compares exact names over the Transforms that
    /// FindObjectsOfType returns and takes the first match, or null.
    /// </summary>
    public static GameObject Find(string name)
    {
        GameObject go = GameObject.Find(name);
        if (go != null) return go;
        return Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == name);
    }

    /// <summary>
    /// Builds one text line per query. Fixed keywords come first; any other word is looked up as a
    /// type with a static Instance member, then as a GameObject name.
    /// </summary>
    public static string Describe(string what)
    {
        switch (what)
        {
            case "scene":
                return "scene: " + SceneManager.GetActiveScene().name;
            case "prefs":
                // The path comes from the environment variable named here, or else from
                // playerprefs.json relative to the working directory; a missing file prints "{}".
                string path = Environment.GetEnvironmentVariable("ARCHANGEL_PREFS") ?? "playerprefs.json";
                return "prefs: " + (File.Exists(path) ? File.ReadAllText(path) : "{}");
            case "session":
                // GameSession exposes Instance as a static property and Data as a static field;
                // StaticInstance accepts either.
                return Dump("GameSession", StaticInstance("GameSession"));
            case "profile":
                return Dump("Profile", StaticInstance("Profile"));
            case "mechs":
                StringBuilder sb = new StringBuilder();
                Type network = GameType("PlayerNetwork");
                // "none" appears only when the PlayerNetwork type cannot be resolved; with no such
                // objects in the scene, the result is an empty string.
                if (network == null) return "mechs: none";
                foreach (Component player in Object.FindObjectsOfType(network).Cast<Component>())
                {
                    sb.Append(player.name);
                    foreach (string part in new[] { "PlayerHealth", "PlayerBoost", "PlayerPoise" })
                    {
                        Component c = player.GetComponent(GameType(part));
                        // Each part that is present prints its Current value, for example "Mech1
                        // PlayerHealth=80 PlayerPoise=10".
                        if (c != null) sb.Append(" ").Append(part).Append("=").Append(Value(c, "Current"));
                    }
                    sb.AppendLine();
                }
                return sb.ToString().TrimEnd();
            default:
                object instance = StaticInstance(what);
                // Runs only when no static instance was found. It searches from the roots of the
                // found objects and includes inactive children, so objects that are hidden under
                // an active root can still be reported.
                GameObject ui = instance == null ? Object.FindObjectsOfType<Transform>().Select(t => t.root).Distinct().SelectMany(r => r.GetComponentsInChildren<Transform>(true)).Select(t => t.gameObject).FirstOrDefault(g => g.name == what) : null;
                // The text comes from the first UI Text under the object, inactive ones included;
                // the suffix comes from activeInHierarchy.
                if (ui != null) return what + ": " + ui.GetComponentInChildren<UnityEngine.UI.Text>(true)?.text + (ui.activeInHierarchy ? " (shown)" : " (hidden)");
                // When neither a static instance nor an object matched, Dump prints "name: none".
                return Dump(what, instance);
        }
    }

    static Type GameType(string name)
    {
        // The game's classes are looked up in Assembly-CSharp by simple name; this Type.GetType
        // overload returns null when there is no match.
        return Type.GetType(name + ", Assembly-CSharp");
    }

    static object StaticInstance(string typeName)
    {
        Type t = GameType(typeName);
        if (t == null) return null;
        // A public static field named Instance is preferred over a property of that name; with
        // neither, the result is null.
        MemberInfo m = (MemberInfo)t.GetField("Instance", BindingFlags.Public | BindingFlags.Static) ?? t.GetProperty("Instance", BindingFlags.Public | BindingFlags.Static);
        return m is FieldInfo f ? f.GetValue(null) : (m as PropertyInfo)?.GetValue(null);
    }

    static object Value(object target, string member)
    {
        Type t = target.GetType();
        // A public property is preferred over a field of the same name; with neither, the result
        // is null.
        PropertyInfo p = t.GetProperty(member);
        if (p != null) return p.GetValue(target);
        return t.GetField(member)?.GetValue(target);
    }

    static string Dump(string label, object target)
    {
        // The UnityEngine.Object comparison also treats destroyed objects as null.
        if (target == null || (target is Object o && o == null)) return label + ": none";
        StringBuilder sb = new StringBuilder(label + ":");
        // Only public instance fields are listed, so properties such as totalPlayers and the
        // private player slots of GameSession do not appear.
        foreach (FieldInfo f in target.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            sb.Append(" ").Append(f.Name).Append("=").Append(Show(f.GetValue(target)));
        }
        return sb.ToString();
    }

    static string Show(object value)
    {
        if (value == null) return "null";
        // Strings are checked before IEnumerable; otherwise they would print as lists of
        // characters.
        if (value is string s) return s;
        // Unity objects print their name, and destroyed ones print "null".
        if (value is Object o) return o == null ? "null" : o.name;
        // Collections are shown recursively: a list of two ints prints "[1, 2]".
        if (value is IEnumerable e) return "[" + string.Join(", ", e.Cast<object>().Select(Show)) + "]";
        // InvariantCulture keeps decimals such as 0.5 printed with a dot.
        return Convert.ToString(value, CultureInfo.InvariantCulture);
    }
}
