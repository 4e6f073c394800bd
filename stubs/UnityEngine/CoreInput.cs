// Stand-in for UnityEngine.Input (legacy input manager) and KeyCode: keys, mouse and axes fed by the host through the Simulate* entries.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32, Exclaim = 33, DoubleQuote = 34, Hash = 35,
        Dollar = 36, Percent = 37, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41, Asterisk = 42, Plus = 43, Comma = 44, Minus = 45,
        Period = 46, Slash = 47, Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9, Colon = 58, Semicolon = 59,
        Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64, LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94,
        Underscore = 95, BackQuote = 96, A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        LeftCurlyBracket = 123, Pipe = 124, RightCurlyBracket = 125, Tilde = 126, Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9, KeypadPeriod = 266, KeypadDivide = 267,
        KeypadMultiply = 268, KeypadMinus = 269, KeypadPlus = 270, KeypadEnter = 271, KeypadEquals = 272,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
        Numlock = 300, CapsLock = 301, ScrollLock = 302, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
        RightAlt = 307, LeftAlt = 308, RightCommand = 309, RightApple = 309, LeftCommand = 310, LeftApple = 310, LeftWindows = 311, RightWindows = 312,
        AltGr = 313, Help = 315, Print = 316, SysReq = 317, Break = 318, Menu = 319,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5, JoystickButton6,
        JoystickButton7, JoystickButton8, JoystickButton9, JoystickButton10, JoystickButton11, JoystickButton12, JoystickButton13,
        JoystickButton14, JoystickButton15, JoystickButton16, JoystickButton17, JoystickButton18, JoystickButton19,
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_Down = new HashSet<KeyCode>(), s_Up = new HashSet<KeyCode>();
        static readonly List<(KeyCode key, int mode)> s_Pending = new List<(KeyCode, int)>();
        static readonly HashSet<KeyCode> s_Release = new HashSet<KeyCode>();
        static readonly HashSet<string> s_Buttons = new HashSet<string>(), s_PendingButtons = new HashSet<string>();
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        static Vector3 s_Mouse, s_PendingMouse, s_LastMouse;
        static Vector2 s_Scroll, s_PendingScroll;
        static string s_Text = "", s_PendingText = "";

        // ---- host entries ----
        /// <summary>Key down during the next frame, released in the frame after.</summary>
        public static void SimulateKey(KeyCode key) => s_Pending.Add((key, 2));
        /// <summary>Key held from the next frame until SimulateKeyUp.</summary>
        public static void SimulateKeyDown(KeyCode key) => s_Pending.Add((key, 1));
        public static void SimulateKeyUp(KeyCode key) => s_Pending.Add((key, 0));
        public static void SimulateMouse(Vector3 position) => s_PendingMouse = position;
        public static void SimulateMouseClick(int button) => SimulateKey(KeyCode.Mouse0 + button);
        public static void SimulateMouseButton(int button, bool down) => s_Pending.Add((KeyCode.Mouse0 + button, down ? 1 : 0));
        public static void SimulateScroll(Vector2 delta) => s_PendingScroll = delta;
        public static void SimulateText(string text) => s_PendingText += text;
        /// <summary>A virtual button of the input manager (e.g. "Submit", "EndCutscene") down for the next frame.</summary>
        public static void SimulateButton(string buttonName) => s_PendingButtons.Add(buttonName);
        /// <summary>Holds a virtual axis at a value (0 releases it).</summary>
        public static void SimulateAxis(string axisName, float value) { if (value == 0f) s_Axes.Remove(axisName); else s_Axes[axisName] = value; }

        internal static void BeginFrame()
        {
            s_Down.Clear(); s_Up.Clear();
            foreach (var k in s_Release) if (s_Held.Remove(k)) s_Up.Add(k);
            s_Release.Clear();
            foreach (var (k, mode) in s_Pending)
            {
                if (mode == 0) { if (s_Held.Remove(k)) s_Up.Add(k); }
                else { if (s_Held.Add(k)) s_Down.Add(k); if (mode == 2) s_Release.Add(k); }
            }
            s_Pending.Clear();
            s_LastMouse = s_Mouse; s_Mouse = s_PendingMouse;
            s_Scroll = s_PendingScroll; s_PendingScroll = Vector2.zero;
            s_Text = s_PendingText; s_PendingText = "";
            s_Buttons.Clear(); s_Buttons.UnionWith(s_PendingButtons); s_PendingButtons.Clear();
        }
        internal static void Clear()
        {
            s_Held.Clear(); s_Down.Clear(); s_Up.Clear(); s_Pending.Clear(); s_Release.Clear(); s_Buttons.Clear(); s_PendingButtons.Clear(); s_Axes.Clear();
            s_Mouse = s_PendingMouse = s_LastMouse = Vector3.zero; s_Scroll = s_PendingScroll = Vector2.zero; s_Text = s_PendingText = "";
        }

        // ---- Unity API ----
        public static bool GetKey(KeyCode key) => s_Held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => s_Down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => s_Up.Contains(key);
        public static bool GetKey(string name) => GetKey(Key(name));
        public static bool GetKeyDown(string name) => GetKeyDown(Key(name));
        public static bool GetKeyUp(string name) => GetKeyUp(Key(name));
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        public static Vector3 mousePosition => s_Mouse;
        public static Vector2 mouseScrollDelta => s_Scroll;
        /// <summary>
        /// Always true in this stub, whereas Unity reports whether a mouse device is actually
        /// detected.
        /// </summary>
        public static bool mousePresent => true;
        public static bool anyKey => s_Held.Count > 0;
        public static bool anyKeyDown => s_Down.Count > 0 || s_Buttons.Count > 0;
        public static string inputString => s_Text;
        /// <summary>
        /// Always 0 in this stub, so no touches are ever reported, unlike Unity, where it counts
        /// the touches active in the current frame.
        /// </summary>
        public static int touchCount => 0;

        static readonly Dictionary<string, KeyCode[]> s_Map = new Dictionary<string, KeyCode[]>
        {
            ["Submit"] = new[] { KeyCode.Return, KeyCode.KeypadEnter, KeyCode.Space, KeyCode.JoystickButton0 },
            ["Cancel"] = new[] { KeyCode.Escape, KeyCode.JoystickButton1 },
            ["Fire1"] = new[] { KeyCode.LeftControl, KeyCode.Mouse0, KeyCode.JoystickButton0 },
            ["Fire2"] = new[] { KeyCode.LeftAlt, KeyCode.Mouse1, KeyCode.JoystickButton1 },
            ["Fire3"] = new[] { KeyCode.LeftShift, KeyCode.Mouse2, KeyCode.JoystickButton2 },
            ["Jump"] = new[] { KeyCode.Space, KeyCode.JoystickButton3 },
        };
        static bool Any(string name, HashSet<KeyCode> set) { if (s_Map.TryGetValue(name, out var ks)) foreach (var k in ks) if (set.Contains(k)) return true; return false; }
        /// <summary>
        /// A button name that is neither simulated for this frame nor in the small table above
        /// simply gives false here, whereas Unity throws an ArgumentException for a button that is
        /// not set up in the input manager; GetButtonDown and GetButtonUp behave the same way.
        /// </summary>
        public static bool GetButton(string buttonName) => s_Buttons.Contains(buttonName) || Any(buttonName, s_Held);
        public static bool GetButtonDown(string buttonName) => s_Buttons.Contains(buttonName) || Any(buttonName, s_Down);
        public static bool GetButtonUp(string buttonName) => Any(buttonName, s_Up);
        public static float GetAxisRaw(string axisName)
        {
            if (s_Axes.TryGetValue(axisName, out var v)) return v;
            switch (axisName)
            {
                case "Horizontal": return (GetKey(KeyCode.RightArrow) || GetKey(KeyCode.D) ? 1f : 0f) - (GetKey(KeyCode.LeftArrow) || GetKey(KeyCode.A) ? 1f : 0f);
                case "Vertical": return (GetKey(KeyCode.UpArrow) || GetKey(KeyCode.W) ? 1f : 0f) - (GetKey(KeyCode.DownArrow) || GetKey(KeyCode.S) ? 1f : 0f);
                case "Mouse X": return (s_Mouse.x - s_LastMouse.x) * 0.1f;
                case "Mouse Y": return (s_Mouse.y - s_LastMouse.y) * 0.1f;
                case "Mouse ScrollWheel": return s_Scroll.y * 0.1f;
            }
            // An axis name that is neither held through SimulateAxis nor one of the five cases
            // above gives 0 here, whereas Unity throws an ArgumentException for an axis that is
            // not set up in the input manager.
            return 0f;
        }
        /// <summary>
        /// Returns the raw value unchanged, unlike Unity, whose GetAxis applies the axis's
        /// sensitivity and gravity so that keyboard axes ramp toward -1 or 1 over several frames
        /// instead of jumping there.
        /// </summary>
        public static float GetAxis(string axisName) => GetAxisRaw(axisName);

        static readonly Dictionary<string, KeyCode> s_Names = new Dictionary<string, KeyCode>(StringComparer.OrdinalIgnoreCase)
        {
            ["up"] = KeyCode.UpArrow, ["down"] = KeyCode.DownArrow, ["left"] = KeyCode.LeftArrow, ["right"] = KeyCode.RightArrow,
            ["enter"] = KeyCode.KeypadEnter, ["left shift"] = KeyCode.LeftShift, ["right shift"] = KeyCode.RightShift,
            ["left ctrl"] = KeyCode.LeftControl, ["right ctrl"] = KeyCode.RightControl, ["left alt"] = KeyCode.LeftAlt, ["right alt"] = KeyCode.RightAlt,
            ["page up"] = KeyCode.PageUp, ["page down"] = KeyCode.PageDown, ["left cmd"] = KeyCode.LeftCommand, ["right cmd"] = KeyCode.RightCommand,
        };
        /// <summary>
        /// An unknown, null or empty name gives KeyCode.None, so the string overloads of GetKey,
        /// GetKeyDown and GetKeyUp just answer false, whereas Unity throws an ArgumentException for
        /// a key name it does not know.
        /// </summary>
        public static KeyCode Key(string name)
        {
            if (string.IsNullOrEmpty(name)) return KeyCode.None;
            if (s_Names.TryGetValue(name, out var k)) return k;
            if (name.Length == 1 && char.IsDigit(name[0])) return KeyCode.Alpha0 + (name[0] - '0');
            if (name.StartsWith("[") && name.Length == 3 && char.IsDigit(name[1])) return KeyCode.Keypad0 + (name[1] - '0');
            if (name.StartsWith("mouse ")) return int.TryParse(name.Substring(6), out int b) ? KeyCode.Mouse0 + b : KeyCode.None;
            return Enum.TryParse(name.Replace(" ", ""), true, out KeyCode r) ? r : KeyCode.None;
        }
    }
}
