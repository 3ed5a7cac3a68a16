// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout): nothing is drawn; each frame's OnGUI pass records its controls, and the host's clicks and typing come back in the next pass.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public string name = "";
        public FontStyle fontStyle;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
        public GUIStyleState hover = new GUIStyleState();

        public GUIStyle() { }

        public GUIStyle(GUIStyle other)
        {
            name = other.name;
            fontStyle = other.fontStyle;
            fontSize = other.fontSize;
            normal.textColor = other.normal.textColor;
            hover.textColor = other.hover.textColor;
        }

        /// <summary>A built-in style by name ("button", ...).</summary>
        public static implicit operator GUIStyle(string styleName) => new GUIStyle { name = styleName };
    }

    public sealed class GUILayoutOption { }

    public static class GUI
    {
        public delegate void WindowFunction(int id);

        /// <summary>While false, controls are recorded but ignore the host's input.</summary>
        public static bool enabled { get; set; } = true;
        /// <summary>Set when a control takes the host's input (a click or typed text).</summary>
        public static bool changed { get; set; }

        public static bool Button(Rect position, string text, GUIStyle style) => Gui.Button(text);
        public static void Label(Rect position, string text) => Gui.Label(text);
        /// <summary>Draws the window's contents at once and keeps its rect.</summary>
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) { func(id); return clientRect; }
        public static void FocusWindow(int windowID) { }
        public static void BringWindowToFront(int windowID) { }
    }

    public static class GUILayout
    {
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) => Gui.Button(text);
        public static void Label(string text, params GUILayoutOption[] options) => Gui.Label(text);
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) => Gui.Label(text);
        public static string TextField(string text, params GUILayoutOption[] options) => Gui.Field("textfield", text);
        public static string TextArea(string text, params GUILayoutOption[] options) => Gui.Field("textarea", text);
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) => Gui.Record("toggle", text, value ? "on" : "off", true) != null ? !value : value;

        /// <summary>Each entry is a control of its own (kind "toolbar"); clicking one selects it.</summary>
        public static int Toolbar(int selected, string[] texts, GUIStyle style, params GUILayoutOption[] options)
        {
            var result = selected;
            for (var i = 0; i < texts.Length; i++)
                if (Gui.Record("toolbar", texts[i], i == selected ? "selected" : "", true) != null) result = i;
            return result;
        }

        public static void Space(float pixels) { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;
        public static void EndScrollView() { }
        public static GUILayoutOption Height(float height) => new GUILayoutOption();
        public static GUILayoutOption ExpandWidth(bool expand) => new GUILayoutOption();
        public static GUILayoutOption ExpandHeight(bool expand) => new GUILayoutOption();
    }

    /// <summary>The controls of the current pass (one frame's OnGUI calls) and the host's input waiting for a pass.</summary>
    static class Gui
    {
        internal static readonly List<Host.GuiControl> pass = new List<Host.GuiControl>();
        internal static readonly List<(string key, string text, int frame)> input = new List<(string, string, int)>();
        internal static int frame = -1;
        static string lastLabel = "";

        internal static bool Button(string text) => Record("button", text, "", true) != null;

        internal static void Label(string text)
        {
            Record("label", text, "", false);
            lastLabel = (text ?? "").Trim();
        }

        internal static string Field(string kind, string text) => Record(kind, lastLabel, text, false)?.text ?? text;

        /// <summary>Records a control; returns the host's input for it (this frame's, matching "key" or "key#n"), consumed.</summary>
        internal static (string key, string text, int frame)? Record(string kind, string key, string value, bool clickable)
        {
            if (frame != Time.frameCount) { frame = Time.frameCount; pass.Clear(); lastLabel = ""; }
            key = (key ?? "").Trim();
            var n = pass.Count(c => c.Label == key && c.Kind != "label" && c.Clickable == clickable) + 1;
            var control = new Host.GuiControl(kind, key, value, clickable);
            pass.Add(control);
            if (kind == "label") return null;
            var i = input.FindIndex(x => x.frame == frame && (x.text == null) == clickable && (x.key == key && n == 1 || x.key == key + "#" + n));
            if (i < 0 || !GUI.enabled) return null;
            var hit = input[i];
            input.RemoveAt(i);
            GUI.changed = true;
            if (!clickable) control.Value = hit.text;
            return hit;
        }

#pragma warning disable CA2255 // subscribes to Host.Resetting when the assembly loads
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init() => Host.Resetting += () => { pass.Clear(); input.Clear(); frame = -1; GUI.enabled = true; };
    }

    public static partial class Host
    {
        /// <summary>A control of the last OnGUI pass: its kind (button, label, textfield, textarea, toggle, toolbar),
        /// its label (for a text field, the last label drawn before it) and its value (the text, "on"/"off", "selected").</summary>
        public sealed class GuiControl
        {
            public readonly string Kind, Label;
            public string Value { get; internal set; }
            internal readonly bool Clickable;

            internal GuiControl(string kind, string label, string value, bool clickable) { Kind = kind; Label = label; Value = value; Clickable = clickable; }

            public override string ToString() => Value == "" ? $"{Kind} {Label}" : $"{Kind} {Label} = {Value}";
        }

        /// <summary>The controls drawn by the last frame's OnGUI calls (empty if that frame drew none).</summary>
        public static IReadOnlyList<GuiControl> GuiControls => Gui.frame == Time.frameCount ? Gui.pass.ToList() : new List<GuiControl>();

        /// <summary>In the next frame's pass, the button, toggle or toolbar entry with this label returns as clicked.
        /// "label#2" picks the second control with that label in the pass.</summary>
        public static void ClickGui(string label) => Gui.input.Add((label.Trim(), null, Time.frameCount + 1));

        /// <summary>In the next frame's pass, the text field named by the last label drawn before it returns this text.
        /// Fields after the same label are "label", "label#2", "label#3" (e.g. "Position:#2" is the y field).</summary>
        public static void TypeGui(string label, string text) => Gui.input.Add((label.Trim(), text ?? "", Time.frameCount + 1));
    }
}
