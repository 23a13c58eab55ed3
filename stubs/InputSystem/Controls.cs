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
            {
                names.Add(c + ":" + char.ToUpperInvariant(c));
            }
            for (int i = 0; i <= 9; i++)
            {
                names.AddRange(new[] { i + ":Alpha" + i, "numpad" + i + ":Keypad" + i });
            }
            for (int i = 1; i <= 12; i++)
            {
                names.Add("f" + i + ":F" + i);
            }
            foreach (string pair in names)
            {
                if (Enum.TryParse(pair.Split(':')[1], out KeyCode key))
                {
                    Add(pair.Split(':')[0], new ButtonControl(key));
                }
            }
        }
    }

    // The one mouse: buttons, delta and scroll from the core's Input state.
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
            delta = Add("delta", new Vector2Control(() => Input.MouseDelta));
            Add("scroll", new Vector2Control(() => Input.ScrollDelta));
        }
    }

    public static class InputControlPath
    {
        public enum HumanReadableStringOptions { None = 0, OmitDevice = 2 }

        // "<Keyboard>/leftShift" -> "Left Shift [Keyboard]", or "Left Shift" with OmitDevice.
        public static string ToHumanReadableString(string path, HumanReadableStringOptions options = HumanReadableStringOptions.None)
        {
            if (string.IsNullOrEmpty(path))
            {
                return string.Empty;
            }
            Split(path, out string deviceName, out string controlName);
            if (controlName == null)
            {
                return path;
            }
            string text = Humanize(controlName);
            if ((options & HumanReadableStringOptions.OmitDevice) == 0)
            {
                text += " [" + (FindDevice(deviceName)?.name ?? deviceName) + "]";
            }
            return text;
        }

        // "<Keyboard>/w" -> device and control names; both null for any other form.
        static void Split(string path, out string deviceName, out string controlName)
        {
            deviceName = controlName = null;
            int close = path.IndexOf('>');
            if (!path.StartsWith("<") || close < 0)
            {
                return;
            }
            deviceName = path.Substring(1, close - 1);
            controlName = path.Substring(close + 1).TrimStart('/');
        }

        static InputDevice FindDevice(string deviceName)
        {
            switch (deviceName.ToLowerInvariant())
            {
                case "keyboard": return Keyboard.current;
                case "mouse": return Mouse.current;
                default: return null;
            }
        }

        // The control a binding path names, or null when no device of the stand-in has it.
        internal static InputControl TryFindControl(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            Split(path, out string deviceName, out string controlName);
            InputControl control = null;
            if (deviceName != null)
            {
                FindDevice(deviceName)?.Controls.TryGetValue(controlName, out control);
            }
            return control;
        }

        // "leftShift" -> "Left Shift", "w" -> "W".
        static string Humanize(string controlName)
        {
            var sb = new System.Text.StringBuilder();
            for (int i = 0; i < controlName.Length; i++)
            {
                if (i > 0 && char.IsUpper(controlName[i]))
                {
                    sb.Append(' ');
                }
                sb.Append(i == 0 ? char.ToUpperInvariant(controlName[i]) : controlName[i]);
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

        // The value as T (default when not actuated); like the engine, no conversion between types.
        internal static T Convert<T>(object value) where T : struct
        {
            if (value == null)
            {
                return default;
            }
            if (value is T t)
            {
                return t;
            }
            throw new InvalidOperationException($"Cannot read a {typeof(T).Name} from a control of type {value.GetType().Name}");
        }
    }
}

namespace UnityEngine.InputSystem.Controls
{
    // A control with a float value.
    public abstract class AxisControl : InputControl
    {
        public abstract float ReadValue();
        public override object ReadValueAsObject() => ReadValue();
    }

    // A key or mouse button: 1 while held.
    public class ButtonControl : AxisControl
    {
        readonly KeyCode _key;

        public ButtonControl(KeyCode key)
        {
            _key = key;
        }

        public bool isPressed => Input.GetKey(_key);
        public bool wasPressedThisFrame => Input.GetKeyDown(_key);
        public override float ReadValue() => isPressed ? 1f : 0f;
        internal override bool WasActuatedThisFrame => wasPressedThisFrame;
    }

    public class Vector2Control : InputControl
    {
        readonly Func<Vector2> _read;

        public Vector2Control(Func<Vector2> read)
        {
            _read = read;
        }

        public Vector2 ReadValue() => _read();
        public override object ReadValueAsObject() => ReadValue();
        internal override bool WasActuatedThisFrame => ReadValue().magnitude > 0f;
    }
}
