// The host example: does Unity's part for the game. It creates the game's first object, runs frames
// at a fixed step and reads one command a line from standard input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Boomlagoon.JSON;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        /// <summary>
        /// Reads one command per line until end of input or a quit command, then saves PlayerPrefs;
        /// errors inside commands are printed by Run rather than thrown, so Main ends with 0 in
        /// either case.
        /// </summary>
        public static int Main(string[] args)
        {
            // With the invariant culture, numbers typed in commands and printed by show or
            // Describe use '.' as the decimal sign on any machine; this line covers threads
            // started later and the next line covers the current thread.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            if (args.Contains("--editor"))
            {
                Application.SetEditor(true);
            }
            Commands commands = new Commands();
            // Start must come before any Run: it builds the scene's first objects and runs one
            // frame, so the game's startup code has run before the first command.
            commands.Start();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (!commands.Run(line))
                {
                    // Run returns false only for the quit command.
                    break;
                }
            }
            // Also reached at end of input, so preferences are saved without an explicit quit.
            commands.Quit();
            return 0;
        }
    }

    /// <summary>
    /// The host's commands: call, set, add, click, toggle, type, key, gui, wait, show, quit.
    /// </summary>
    public class Commands
    {
        /// <summary>
        /// Every frame advances the game by the same 1/30 s, whatever the wall-clock time, so a run
        /// of the same commands gives the same frames.
        /// </summary>
        public const float Step = 1f / 30f;

        // The objects made by `add`: `show` lists their children too.
        static readonly List<GameObject> added = new List<GameObject>();

        public void Start()
        {
            // The scene's camera, as every Unity scene has one.
            new GameObject("Main Camera").AddComponent<Camera>();
            // GameStart is the root from which the game builds everything else.
            new GameObject("GameStart").AddComponent<GameStart>();
            Frame();
        }

        public void Quit()
        {
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Runs one frame, letting the web requests in flight finish first, so that a request
        /// answers within the frame that waits for it.
        /// </summary>
        public static void Frame()
        {
            WWW.WaitPending(5000);
            // Advances every live object by one fixed step.
            PlayerLoop.Frame(Step);
        }

        /// <summary>
        /// Runs frames until their summed steps reach seconds: 0.05 runs two frames (t = 0 and t ≈
        /// 0.033, then 0.067 stops), and zero or a negative value runs none.
        /// </summary>
        public static void Wait(float seconds)
        {
            for (float t = 0; t < seconds; t += Step)
            {
                Frame();
            }
        }

        /// <summary>
        /// Runs one command line; false on quit.
        /// </summary>
        public bool Run(string line)
        {
            // Surrounding spaces are dropped first, so an indented "#" line still counts as a
            // comment.
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                // Empty and comment lines are not echoed and run no frame.
                return true;
            }
            // The echo with "> " lets the output be read as a transcript of commands and their
            // answers.
            Console.WriteLine("> " + line);
            List<string> words = Split(line);
            string command = words[0];
            // From here words holds only the arguments.
            words.RemoveAt(0);
            // Any exception in a command, including a missing argument, is printed as "error: ..."
            // and the host carries on with the next line.
            try
            {
                switch (command)
                {
                    case "quit":
                        // Quit skips the closing frame.
                        return false;
                    case "call":
                        Call(words[0], words.Skip(1).ToList());
                        break;
                    case "set":
                        // Without a value set prints the member's current value instead of
                        // changing it.
                        Set(words[0], words.Count > 1 ? words[1] : null);
                        break;
                    case "add":
                        // The new object is recorded in added, so show lists its children.
                        Component c = Placeholder.Create(FindType(words[0]));
                        added.Add(c.gameObject);
                        Console.WriteLine("added " + c.gameObject.name);
                        break;
                    case "click":
                        Click(FindObject(words[0]));
                        break;
                    case "toggle":
                        UIToggle toggle = FindObject(words[0]).GetComponent<UIToggle>();
                        toggle.value = !toggle.value;
                        break;
                    case "type":
                        // Words after the name are joined by single spaces, so runs of spaces
                        // collapse unless the text is quoted.
                        TypeText(words[0], string.Join(" ", words.Skip(1)));
                        break;
                    case "key":
                        Key(words[0]);
                        break;
                    case "gui":
                        GUIHost.Click(string.Join(" ", words));
                        break;
                    case "wait":
                        // Returns here because Wait already ran its frames; the closing frame
                        // below is skipped.
                        Wait(float.Parse(words[0], CultureInfo.InvariantCulture));
                        return true;
                    case "show":
                        Show();
                        break;
                    default:
                        Console.WriteLine("error: unknown command " + command);
                        break;
                }
            }
            catch (Exception e)
            {
                // Reflection wraps an exception thrown by the invoked method in
                // TargetInvocationException; unwrapping prints the game's own message.
                if (e is TargetInvocationException && e.InnerException != null)
                {
                    e = e.InnerException;
                }
                Console.WriteLine("error: " + e.Message);
            }
            // Every command except quit and wait ends with one frame, even after an error, so its
            // effects appear before the next line.
            Frame();
            return true;
        }

        /// <summary>
        /// Splits on spaces that are outside double quotes and outside braces or brackets, so JSON
        /// stays one word. For example call A.B "x y" {"a": 1} gives call, A.B, x y and {"a": 1}.
        /// Quotes are removed only at depth 0, so quotes inside JSON are kept. Consecutive spaces
        /// give no empty words.
        /// </summary>
        static List<string> Split(string line)
        {
            List<string> words = new List<string>();
            StringBuilder word = new StringBuilder();
            int depth = 0;
            bool quoted = false;
            foreach (char ch in line)
            {
                if (ch == '"' && depth == 0)
                {
                    quoted = !quoted;
                    continue;
                }
                // Depth counts open braces and brackets of either kind; a space inside them never
                // splits.
                if (ch == '{' || ch == '[') depth++;
                if (ch == '}' || ch == ']') depth--;
                if (ch == ' ' && depth == 0 && !quoted)
                {
                    if (word.Length > 0) words.Add(word.ToString());
                    word.Clear();
                    continue;
                }
                word.Append(ch);
            }
            if (word.Length > 0) words.Add(word.ToString());
            return words;
        }

        /// <summary>
        /// The assemblies are searched in the order given and the first match wins;
        /// Assembly.GetType needs the full name, including any namespace.
        /// </summary>
        public static Type FindType(string name)
        {
            foreach (Assembly assembly in new[] { typeof(GameStart).Assembly, typeof(GameObject).Assembly, typeof(UILabel).Assembly })
            {
                Type type = assembly.GetType(name);
                if (type != null) return type;
            }
            throw new Exception("unknown type " + name);
        }

        /// <summary>
        /// Instance members need an object: the first live object of that type, otherwise the first
        /// static field of The whose declared type is exactly that type and whose value is not
        /// null.
        /// </summary>
        static object Target(Type type)
        {
            UnityEngine.Object found = UnityEngine.Object.FindObjectOfType(type);
            if (found == null)
            {
                // The game's objects that are not components, such as The.scenesLogic.
                FieldInfo held = typeof(The).GetFields().FirstOrDefault(f => f.FieldType == type && f.GetValue(null) != null);
                if (held != null) return held.GetValue(null);
                throw new Exception("no live " + type.Name);
            }
            return found;
        }

        /// <summary>
        /// name is split at its last dot, so the type part may itself contain dots, and a name
        /// without a dot cannot be resolved. A method fits when args cover its parameters without
        /// defaults and do not exceed all its parameters; the one with the fewest parameters wins.
        /// With one argument, Foo(int) beats Foo(int, int b = 0).
        /// </summary>
        void Call(string name, List<string> args)
        {
            int dot = name.LastIndexOf('.');
            Type type = FindType(name.Substring(0, dot));
            string methodName = name.Substring(dot + 1);
            MethodInfo method = type.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance)
                .Where(m => m.Name == methodName && m.GetParameters().Count(p => !p.HasDefaultValue) <= args.Count && m.GetParameters().Length >= args.Count)
                .OrderBy(m => m.GetParameters().Length).FirstOrDefault();
            if (method == null)
            {
                throw new Exception("no method " + name + " taking " + args.Count + " arguments");
            }
            ParameterInfo[] parameters = method.GetParameters();
            object[] values = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                // Parameters beyond the given arguments take their declared defaults.
                values[i] = i < args.Count ? Convert(args[i], parameters[i].ParameterType) : parameters[i].DefaultValue;
            }
            // Static methods need no object; instance methods run on the live object found by
            // Target.
            object result = method.Invoke(method.IsStatic ? null : Target(type), values);
            // Void methods print nothing; other results print as "= " and Describe's text, null
            // included.
            if (method.ReturnType != typeof(void))
            {
                Console.WriteLine("= " + Describe(result));
            }
        }

        /// <summary>
        /// path is a type name followed by member names, such as
        /// The.campaignSetup.campaigns.SecondCampaign. Each step reads a field or property
        /// (non-public ones too) and continues from the runtime type of its value. The last member
        /// is printed when value is null, otherwise assigned after conversion by Convert. A path of
        /// only a type name does nothing.
        /// </summary>
        void Set(string path, string value)
        {
            string[] parts = path.Split('.');
            Type type = FindType(parts[0]);
            object target = null;
            for (int i = 1; i < parts.Length; i++)
            {
                MemberInfo member = type.GetMember(parts[i], BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance).FirstOrDefault();
                // A part naming no member is a dictionary key when the current value is a
                // dictionary and more parts follow; the text is converted to the dictionary type's
                // first generic argument.
                if (member == null && target is IDictionary && i < parts.Length - 1)
                {
                    // an entry of a dictionary by its key, e.g. The.campaignSetup.campaigns.SecondCampaign
                    target = ((IDictionary)target)[Convert(parts[i], type.GetGenericArguments()[0])];
                    type = target.GetType();
                    continue;
                }
                if (member == null)
                {
                    throw new Exception("no member " + parts[i] + " in " + type.Name);
                }
                // A property counts as static when its getter is, non-public getters included.
                bool isStatic = member is FieldInfo ? ((FieldInfo)member).IsStatic : ((PropertyInfo)member).GetGetMethod(true).IsStatic;
                if (!isStatic && target == null)
                {
                    // The first instance member on the path fetches a live object; later steps
                    // keep using the values read from it.
                    target = Target(type);
                }
                if (i == parts.Length - 1)
                {
                    if (value == null)
                    {
                        // Without a value the member's value is printed.
                        Console.WriteLine("= " + Describe(member is FieldInfo ? ((FieldInfo)member).GetValue(target) : ((PropertyInfo)member).GetValue(target)));
                    }
                    else if (member is FieldInfo)
                    {
                        FieldInfo field = (FieldInfo)member;
                        field.SetValue(target, Convert(value, field.FieldType));
                    }
                    else
                    {
                        PropertyInfo property = (PropertyInfo)member;
                        property.SetValue(target, Convert(value, property.PropertyType));
                    }
                    return;
                }
                target = member is FieldInfo ? ((FieldInfo)member).GetValue(target) : ((PropertyInfo)member).GetValue(target);
                // Continuing from the value's own type lets members declared only on a subclass be
                // reached.
                type = target.GetType();
            }
        }

        /// <summary>
        /// Numbers, strings, enum names, null, vectors as x,y,z, "_t" JSON records, and levels given
        /// by their IndexTotal or their JSON.
        /// </summary>
        public static object Convert(string text, Type type)
        {
            // The checks run in order: "null" is null for every type, so a string "null" cannot be
            // passed.
            if (text == "null") return null;
            if (type == typeof(string)) return text;
            if (type.IsEnum) return Enum.Parse(type, text);
            if (type == typeof(Vector3) || type == typeof(Vector2))
            {
                // "1,2" gives Vector3(1, 2, 0) or Vector2(1, 2); a third number is kept only for
                // Vector3.
                float[] v = text.Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                Vector3 vector = new Vector3(v[0], v[1], v.Length > 2 ? v[2] : 0);
                return type == typeof(Vector3) ? (object)vector : (object)new Vector2(vector.x, vector.y);
            }
            if (typeof(LevelConfigAbstract).IsAssignableFrom(type))
            {
                // Level text that starts with "{" is built from JSON; any other text is an
                // IndexTotal looked up across every campaign's levels.
                if (text.StartsWith("{")) return GlobalLogic.CreateLevelFromJson(text);
                int index = int.Parse(text);
                foreach (var campaign in The.campaignSetup.Campaigns.Values)
                {
                    foreach (LevelConfigAbstract level in campaign.Levels)
                    {
                        if (level.IndexTotal == index) return level;
                    }
                }
                throw new Exception("no level " + text);
            }
            if (text.StartsWith("{"))
            {
                JsonObject json = JsonObject.Parse(text);
                // Any other JSON is decoded by the type named in its "_t" field, whatever
                // parameter type is asked for.
                return AutoJsonDecoder.DeserializeJson(json, json.GetString("_t"));
            }
            // A delegate parameter cannot be typed, so it receives null.
            if (typeof(Delegate).IsAssignableFrom(type)) return null;
            if (type == typeof(GameObject)) return FindObject(text);
            // Anything else goes through ChangeType with the invariant culture: "3.5" to float
            // gives 3.5.
            return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        static string Describe(object value)
        {
            if (value == null) return "null";
            // Strings are checked before IEnumerable so that they print as text and not as a list
            // of characters.
            if (value is string) return (string)value;
            if (value is IEnumerable)
            {
                // Collections print recursively: a list holding 1 and 2 prints "[1, 2]".
                return "[" + string.Join(", ", ((IEnumerable)value).Cast<object>().Select(Describe)) + "]";
            }
            return System.Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The active object of that name, the newest first, so that the open popup's button wins.
        /// </summary>
        public static GameObject FindObject(string name)
        {
            GameObject found = PlayerLoop.Objects.LastOrDefault(o => o.name == name && o.activeInHierarchy)
                ?? PlayerLoop.Objects.LastOrDefault(o => o.name == name);
            if (found == null)
            {
                throw new Exception("no object " + name);
            }
            return found;
        }

        /// <summary>
        /// Clicks as NGUI does: a disabled button takes no click.
        /// </summary>
        public static void Click(GameObject go)
        {
            // A button's click runs three ways in order: its onClick delegates, a
            // UIEventListener's onClick, then an OnClick message to every script on the object.
            UIButton button = go.GetComponent<UIButton>();
            if (button != null && !button.isEnabled)
            {
                Console.WriteLine("button " + go.name + " is disabled");
                return;
            }
            if (button != null)
            {
                EventDelegate.Execute(button.onClick);
            }
            UIEventListener listener = go.GetComponent<UIEventListener>();
            if (listener != null && listener.onClick != null)
            {
                listener.onClick(go);
            }
            go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        }

        static void TypeText(string name, string text)
        {
            // The newest object of that name with a UIInput takes the text; without one the text
            // goes to the OnGUI field of that name.
            GameObject go = PlayerLoop.Objects.LastOrDefault(o => o.name == name && o.GetComponent<UIInput>() != null);
            if (go != null)
            {
                go.GetComponent<UIInput>().value = text;
            }
            else
            {
                GUIHost.Type(name, text);
            }
        }

        /// <summary>
        /// Presses a key for a frame; "LeftShift+F2" holds the keys before the last one while it is
        /// pressed.
        /// </summary>
        static void Key(string keys)
        {
            // Key names are parsed as KeyCode names; a single key such as Return holds nothing
            // before it.
            KeyCode[] codes = keys.Split('+').Select(k => (KeyCode)Enum.Parse(typeof(KeyCode), k)).ToArray();
            foreach (KeyCode code in codes.Take(codes.Length - 1))
            {
                Input.SetKey(code, true);
            }
            // For LeftShift+F2 one frame runs with Shift held, then one with both held; all keys
            // are released afterwards, so Run's closing frame sees them up.
            Frame();
            Input.SetKey(codes.Last(), true);
            Frame();
            foreach (KeyCode code in codes)
            {
                Input.SetKey(code, false);
            }
        }

        /// <summary>
        /// The open popups first, then the other live root objects, with their labels, sprites,
        /// toggles, inputs and active state; then what the last OnGUI drew.
        /// </summary>
        public static void Show()
        {
            // Popups print as full trees; other root objects print one line each, and only objects
            // from add show their children.
            foreach (IngamePopup popup in IngamePopup.popups)
            {
                Console.WriteLine("popup " + popup.GetType().Name);
                ShowTree(popup.transform, 1);
            }
            foreach (GameObject go in PlayerLoop.Objects.Where(o => o.transform.parent == null && o.GetComponent<IngamePopup>() == null))
            {
                Console.WriteLine("object " + Line(go));
                if (added.Contains(go)) ShowTree(go.transform, 1);
            }
            foreach (string shown in GUIHost.Shown)
            {
                Console.WriteLine("gui " + shown);
            }
        }

        static void ShowTree(Transform t, int depth)
        {
            // Each level of nesting indents by two more spaces.
            for (int i = 0; i < t.childCount; i++)
            {
                Transform child = t.GetChild(i);
                Console.WriteLine(new string(' ', depth * 2) + Line(child.gameObject));
                ShowTree(child, depth + 1);
            }
        }

        static string Line(GameObject go)
        {
            StringBuilder line = new StringBuilder(go.name);
            // activeSelf marks only objects switched off themselves; an active child under an
            // inactive parent is not marked.
            if (!go.activeSelf) line.Append(" (inactive)");
            UILabel label = go.GetComponent<UILabel>();
            if (label != null) line.Append(" label=\"" + label.text + "\"");
            UISprite sprite = go.GetComponent<UISprite>();
            if (sprite != null) line.Append(" sprite=" + sprite.spriteName);
            UIToggle toggle = go.GetComponent<UIToggle>();
            if (toggle != null) line.Append(" toggle=" + toggle.value);
            UIInput input = go.GetComponent<UIInput>();
            if (input != null) line.Append(" input=\"" + input.value + "\"");
            UIButton button = go.GetComponent<UIButton>();
            if (button != null && !button.isEnabled) line.Append(" (disabled)");
            // Only root objects get their position (when not zero) and their component types,
            // Transform left out.
            if (go.transform.parent == null)
            {
                if (go.transform.position != Vector3.zero) line.Append(" at " + go.transform.position);
                line.Append(" [" + string.Join(", ", go.GetComponents<Component>().Where(c => !(c is Transform)).Select(c => c.GetType().Name)) + "]");
            }
            return line.ToString();
        }
    }
}
