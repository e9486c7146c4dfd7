// Stand-in for the Unity engine's immediate-mode GUI (GUI, GUILayout, GUISkin, GUIStyle): lists what OnGUI draws and answers the host's clicks and typing.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUIHost
    {
        public static List<string> Shown = new List<string>();
        static List<string> frame = new List<string>();
        static string clicked, lastLabel;
        static Dictionary<string, string> typed = new Dictionary<string, string>();

        public static void Click(string label) { clicked = label; }
        public static void Type(string label, string text) { typed[label] = text; }

        internal static void Begin() { frame = new List<string>(); lastLabel = null; }
        internal static void End() { Shown = frame; clicked = null; typed.Clear(); }
        internal static void Reset() { Begin(); End(); }

        internal static void Label(string text) { frame.Add("label: " + text); lastLabel = text; }

        internal static bool Button(string text)
        {
            frame.Add("button: " + text);
            if (clicked != text) return false;
            clicked = null;
            return true;
        }

        internal static string Field(string text)
        {
            string t;
            if (lastLabel != null && typed.TryGetValue(lastLabel, out t)) { typed.Remove(lastLabel); text = t; }
            frame.Add("field: " + text);
            return text;
        }

        internal static int Grid(int current, string[] texts)
        {
            int result = current;
            for (int i = 0; i < texts.Length; i++)
            {
                frame.Add("grid: " + texts[i] + (i == current ? " *" : ""));
                if (clicked == texts[i]) { clicked = null; result = i; }
            }
            return result;
        }
    }

    public class GUIStyle
    {
        public bool wordWrap;
        public GUIStyle() { }
        public GUIStyle(GUIStyle other) { wordWrap = other.wordWrap; }
    }

    public class GUISkin : Object
    {
        public GUIStyle label = new GUIStyle();
    }

    public static class GUI
    {
        static GUISkin defaultSkin = new GUISkin(), current = defaultSkin;
        // Setting no skin brings back the default one, as in the engine.
        public static GUISkin skin { get { return current; } set { current = value ?? defaultSkin; } }
    }

    public static class GUILayout
    {
        public static void Label(string text) { GUIHost.Label(text); }
        /// <summary>
        /// The style is ignored in this stub; Unity draws the label with it.
        /// </summary>
        public static void Label(string text, GUIStyle style) { GUIHost.Label(text); }
        public static bool Button(string text) { return GUIHost.Button(text); }
        public static string TextField(string text) { return GUIHost.Field(text); }
        /// <summary>
        /// xCount is ignored here; Unity lays the buttons out that many to a row.
        /// </summary>
        public static int SelectionGrid(int selected, string[] texts, int xCount) { return GUIHost.Grid(selected, texts); }

        public static void BeginVertical() { }
        public static void EndVertical() { }
        public static void BeginHorizontal() { }
        public static void EndHorizontal() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition) { return scrollPosition; }
        public static void EndScrollView() { }
        public static void FlexibleSpace() { }
    }
}
