// Stand-in for the Unity engine's immediate-mode GUI. Nothing is drawn: each frame's windows, labels, boxes,
// buttons and text fields are kept as text lines (GUI.drawn) for the host to print, and the host clicks a button
// by its text (GUI.Click) or types into the focused text field (GUI.Type; GUI.focusedField, the first by default)
// for the next frame.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GUIStyleState { public Color textColor { get; set; } = Color.white; }

    public sealed class GUIStyle
    {
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    public sealed class GUISkin : Object
    {
        public GUIStyle label { get; set; } = new GUIStyle();
        public GUIStyle button { get; set; } = new GUIStyle();
        public GUIStyle box { get; set; } = new GUIStyle();
    }

    public sealed class GUILayoutOption { }

    public static class GUI
    {
        public delegate void WindowFunction(int id);
        static readonly List<string> lines = new List<string>();
        static List<string> row;
        static string click, typed;
        static int field;

        public static GUISkin skin { get; set; } = new GUISkin();

        /// <summary>The lines drawn in the last frame.</summary>
        public static IReadOnlyList<string> drawn { get; private set; } = new List<string>();
        /// <summary>On the next frame, the first button with this text is clicked.</summary>
        public static void Click(string text) { click = text; }
        /// <summary>On the next frame, the focused text field takes this text.</summary>
        public static void Type(string text) { typed = text; }
        /// <summary>The index of the focused text field in drawing order.</summary>
        public static int focusedField { get; set; }

        internal static void BeginFrame() { lines.Clear(); row = null; field = 0; }
        internal static void EndFrame()
        {
            drawn = lines.ToList();
            click = typed = null;
        }

        internal static void Add(string item)
        {
            if (row != null) row.Add(item); else lines.Add(item);
        }
        internal static void BeginRow() { row = new List<string>(); }
        internal static void EndRow()
        {
            if (row != null && row.Count > 0) lines.Add(string.Join("  ", row));
            row = null;
        }

        internal static bool Button(string text)
        {
            Add("[" + text + "]");
            if (click != text) return false;
            click = null;
            return true;
        }

        internal static string TextField(string text)
        {
            if (field++ == focusedField && typed != null) { text = typed; typed = null; }
            Add("<" + text + ">");
            return text;
        }

        internal static Rect Window(int id, Rect rect, WindowFunction func, string text)
        {
            lines.Add("== window " + id + (string.IsNullOrEmpty(text) ? "" : " " + text) + " ==");
            func(id);
            EndRow();
            return rect;
        }

        public static void DragWindow() { }
    }

    public static class GUILayout
    {
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options) { return GUI.Window(id, screenRect, func, text); }
        public static void BeginHorizontal(params GUILayoutOption[] options) { GUI.BeginRow(); }
        public static void EndHorizontal() { GUI.EndRow(); }
        public static void Label(string text, params GUILayoutOption[] options) { GUI.Add(text); }
        public static void Box(string text, params GUILayoutOption[] options) { GUI.Add(text); }
        public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Button(text); }
        public static string TextField(string text, int maxLength, params GUILayoutOption[] options)
        {
            string s = GUI.TextField(text);
            return s.Length > maxLength ? s.Substring(0, maxLength) : s;
        }
    }
}
