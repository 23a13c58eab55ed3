// Stand-in for the Input System's controls and devices: keyboard and mouse read from the core's Input state.
using System;
using System.Collections.Generic;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
    // One readable control of a device, e.g. <Keyboard>/w or <Mouse>/delta.
    public abstract class InputControl
    {
        public string name { get; internal set; }
        public InputDevice device { get; internal set; }
        public abstract object ReadValueAsObject();

        // True on the frame a button went down or a vector moved; drives rebinding.
        internal abstract bool WasActuatedThisFrame { get; }
    }

    public abstract class InputDevice
    {
        public string name { get; internal set; }
        internal readonly Dictionary<string, InputControl> Controls = new Dictionary<string, InputControl>(StringComparer.OrdinalIgnoreCase);

        internal T Add<T>(string controlName, T control) where T : InputControl
        {
            control.name = controlName;
            control.device = this;
            Controls[controlName] = control;
            return control;
        }

        // A vector control with its x and y axes ("delta", "delta/x", "delta/y").
        internal Vector2Control AddVector(string controlName, Func<Vector2> read, bool moves = true)
        {
            Add(controlName + "/x", new AxisControl(() => read().x));
            Add(controlName + "/y", new AxisControl(() => read().y));
            return Add(controlName, new Vector2Control(read, moves));
        }
    }

    // The one keyboard; its keys map path names to the core's KeyCode.
    public class Keyboard : InputDevice
    {
        // Path name:KeyCode name; keys whose KeyCode the core lacks are left out.
        static readonly string[] KeyNames =
        (
            "space:Space enter:Return numpadEnter:KeypadEnter escape:Escape tab:Tab backspace:Backspace " +
            "leftShift:LeftShift rightShift:RightShift leftCtrl:LeftControl rightCtrl:RightControl leftAlt:LeftAlt " +
            "rightAlt:RightAlt upArrow:UpArrow downArrow:DownArrow leftArrow:LeftArrow rightArrow:RightArrow " +
            "delete:Delete insert:Insert home:Home end:End pageUp:PageUp pageDown:PageDown capsLock:CapsLock " +
            "comma:Comma period:Period slash:Slash semicolon:Semicolon quote:Quote backquote:BackQuote minus:Minus " +
            "equals:Equals leftBracket:LeftBracket rightBracket:RightBracket backslash:Backslash"
        ).Split(' ');

        public static Keyboard current { get; } = new Keyboard(); // after KeyNames: static init order

        Keyboard()
        {
            name = "Keyboard";
            var names = new List<string>(KeyNames);
            for (char c = 'a'; c <= 'z'; c++)
                names.Add(c + ":" + char.ToUpperInvariant(c));
            for (int i = 0; i <= 9; i++)
                names.AddRange(new[] { i + ":Alpha" + i, "numpad" + i + ":Keypad" + i });
            for (int i = 1; i <= 12; i++)
                names.Add("f" + i + ":F" + i);
            foreach (string pair in names)
                if (Enum.TryParse(pair.Split(':')[1], out KeyCode key))
                    Add(pair.Split(':')[0], new ButtonControl(key));
        }
    }

    // The one mouse: buttons, delta, position and scroll from the core's Input state.
    public class Mouse : InputDevice
    {
        public static Mouse current { get; } = new Mouse();

        public Vector2Control delta { get; }

        Mouse()
        {
            name = "Mouse";
            Add("leftButton", new ButtonControl(KeyCode.Mouse0));
            Add("rightButton", new ButtonControl(KeyCode.Mouse1));
            Add("middleButton", new ButtonControl(KeyCode.Mouse2));
            delta = AddVector("delta", () => Input.MouseDelta);
            AddVector("scroll", () => Input.ScrollDelta);
            // always non-zero, so it never counts as pressed
            AddVector("position", () => new Vector2(Input.mousePosition.x, Input.mousePosition.y), false);
        }
    }

    public static class InputControlPath
    {
        public enum HumanReadableStringOptions { None = 0, OmitDevice = 2 }

        // "<Keyboard>/leftShift" -> "Left Shift [Keyboard]", or "Left Shift" with OmitDevice.
        public static string ToHumanReadableString(string path, HumanReadableStringOptions options = HumanReadableStringOptions.None)
        {
            if (string.IsNullOrEmpty(path))
                return string.Empty;
            Split(path, out string deviceName, out string controlName);
            if (controlName == null)
                return path;
            string text = Humanize(controlName);
            if (deviceName != null && (options & HumanReadableStringOptions.OmitDevice) == 0)
                text += " [" + (FindDevice(deviceName)?.name ?? deviceName) + "]";
            return text;
        }

        // "<Keyboard>/w", "/Keyboard/w", "/w" (keyboard assumed) -> device and control names.
        static void Split(string path, out string deviceName, out string controlName)
        {
            deviceName = controlName = null;
            string p = path.Trim();
            if (p.StartsWith("<"))
            {
                int close = p.IndexOf('>');
                if (close < 0)
                    return;
                deviceName = p.Substring(1, close - 1);
                p = p.Substring(close + 1);
            }
            else if (!p.StartsWith("/"))
                return; // a composite name such as "2DVector"
            p = p.TrimStart('/');
            int slash = p.IndexOf('/');
            if (deviceName == null && slash > 0 && FindDevice(p.Substring(0, slash)) != null)
            {
                deviceName = p.Substring(0, slash);
                p = p.Substring(slash + 1);
            }
            controlName = p;
        }

        static InputDevice FindDevice(string deviceName)
        {
            switch (deviceName.ToLowerInvariant())
            {
                case "keyboard": return Keyboard.current;
                case "mouse": case "pointer": return Mouse.current;
                default: return null;
            }
        }

        // The control a binding path names, or null when no device of the stand-in has it.
        internal static InputControl TryFindControl(string path)
        {
            if (string.IsNullOrEmpty(path))
                return null;
            Split(path, out string deviceName, out string controlName);
            InputDevice device = deviceName != null ? FindDevice(deviceName) : Keyboard.current;
            InputControl control = null;
            if (controlName != null)
                device?.Controls.TryGetValue(controlName, out control);
            return control;
        }

        // "leftShift" -> "Left Shift", "w" -> "W", "scroll/y" -> "Scroll/Y".
        internal static string Humanize(string controlName)
        {
            var sb = new System.Text.StringBuilder();
            bool startWord = true;
            foreach (char c in controlName)
            {
                if (char.IsUpper(c) && !startWord)
                    sb.Append(' ');
                sb.Append(startWord || char.IsUpper(c) ? char.ToUpperInvariant(c) : c);
                startWord = c == '/';
            }
            return sb.ToString();
        }
    }

    // Value helpers shared by actions and composites.
    internal static class InputValues
    {
        internal static float Magnitude(object value)
        {
            switch (value)
            {
                case float f: return Math.Abs(f);
                case Vector2 v: return v.magnitude;
                default: return 0f;
            }
        }

        internal static T Convert<T>(object value) where T : struct
        {
            if (value == null)
                return default;
            if (value is T t)
                return t;
            if (typeof(T) == typeof(float))
                return (T)(object)Magnitude(value);
            if (typeof(T) == typeof(Vector2) && value is float f)
                return (T)(object)new Vector2(f, 0f);
            if (typeof(T) == typeof(bool))
                return (T)(object)(Magnitude(value) >= 0.5f);
            throw new InvalidOperationException($"Cannot read a {typeof(T).Name} from a control of type {value.GetType().Name}");
        }
    }
}

namespace UnityEngine.InputSystem.Controls
{
    public class AxisControl : InputControl
    {
        readonly Func<float> _read;

        public AxisControl(Func<float> read)
        {
            _read = read;
        }

        public virtual float ReadValue() => _read();
        public override object ReadValueAsObject() => ReadValue();
        internal override bool WasActuatedThisFrame => false;
    }

    // A key or mouse button: 1 while held.
    public class ButtonControl : AxisControl
    {
        readonly KeyCode _key;

        public ButtonControl(KeyCode key) : base(null)
        {
            _key = key;
        }

        public bool isPressed => Input.IsHeld(_key);
        public bool wasPressedThisFrame => Input.WasPressed(_key);
        public override float ReadValue() => isPressed ? 1f : 0f;
        internal override bool WasActuatedThisFrame => wasPressedThisFrame;
    }

    public class Vector2Control : InputControl
    {
        readonly Func<Vector2> _read;
        readonly bool _moves;

        public Vector2Control(Func<Vector2> read, bool moves)
        {
            _read = read;
            _moves = moves;
        }

        public Vector2 ReadValue() => _read();
        public override object ReadValueAsObject() => ReadValue();
        internal override bool WasActuatedThisFrame => _moves && ReadValue().magnitude > 0f;
    }
}
