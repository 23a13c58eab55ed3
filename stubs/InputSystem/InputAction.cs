// Stand-in for the Input System's InputAction, its bindings and callback context, evaluated once a frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    /// <summary>
    /// Only Value and Button exist in this stub; the Input System also has a PassThrough action
    /// type.
    /// </summary>
    public enum InputActionType { Value, Button }

    public enum InputActionPhase { Disabled, Waiting, Started, Performed, Canceled }

    // One binding of an action: a control path, a composite, or a part of the composite before it.
    public struct InputBinding
    {
        public string name { get; set; }
        public string path { get; set; }
        public string overridePath { get; set; }
        public bool isComposite { get; set; }
        public bool isPartOfComposite { get; set; }
        public string effectivePath => overridePath ?? path;
    }

    public sealed class InputAction
    {
        readonly List<InputBinding> _bindings = new List<InputBinding>();
        readonly Dictionary<int, InputBindingComposite> _composites = new Dictionary<int, InputBindingComposite>();
        object _value;          // value after the last evaluation (null = not actuated)
        bool _waitForRelease;   // a button held when enabled fires only after a new press

        public string name { get; }
        public InputActionType type { get; }
        public IReadOnlyList<InputBinding> bindings => _bindings.AsReadOnly();
        public bool enabled { get; private set; }
        public InputActionPhase phase { get; private set; } = InputActionPhase.Disabled;

        public event Action<CallbackContext> started;
        public event Action<CallbackContext> performed;
        public event Action<CallbackContext> canceled;

        public InputAction(string name = null, InputActionType type = InputActionType.Value, string binding = null)
        {
            this.name = name;
            this.type = type;
            if (binding != null)
            {
                AddBinding(binding);
            }
        }

        public override string ToString() => name;

        // Host setup: a plain binding to a control path, e.g. "<Keyboard>/space".
        public void AddBinding(string path)
        {
            // Nothing is returned in this stub, unlike the Input System, whose AddBinding returns
            // a binding syntax for setting interactions, processors or groups.
            _bindings.Add(new InputBinding { path = path });
        }

        // Host setup: a composite such as "2DVector" or "Custom(scaleFactor=2)"; parts follow through With.
        public CompositeSyntax AddCompositeBinding(string composite)
        {
            _bindings.Add(new InputBinding { path = composite, name = composite.Split('(')[0], isComposite = true });
            return new CompositeSyntax(this);
        }

        internal void SetOverride(int index, string path)
        {
            InputBinding b = _bindings[index];
            b.overridePath = path;
            _bindings[index] = b;
        }

        public void Enable()
        {
            if (enabled)
            {
                return;
            }
            enabled = true;
            phase = InputActionPhase.Waiting;
            _value = null; // a value action held now performs on the next tick
            _waitForRelease = type == InputActionType.Button && Evaluate(out _, out _) >= 0.5f;
            InputSystem.s_EnabledActions.Add(this);
        }

        // Disabling an action in progress cancels it first.
        public void Disable()
        {
            if (!enabled)
            {
                return;
            }
            if (phase == InputActionPhase.Started || phase == InputActionPhase.Performed)
            {
                Cancel();
            }
            ResetQuietly();
            InputSystem.s_EnabledActions.Remove(this);
        }

        internal void ResetQuietly()
        {
            enabled = false;
            phase = InputActionPhase.Disabled;
            _value = null;
        }

        public TValue ReadValue<TValue>() where TValue : struct => InputValues.Convert<TValue>(_value);

        // The value of the most actuated binding; returns its actuation.
        float Evaluate(out object value, out bool pressedThisFrame)
        {
            value = null;
            pressedThisFrame = false;
            float best = 0f;
            for (int i = 0; i < _bindings.Count; i++)
            {
                object v;
                if (_bindings[i].isComposite)
                {
                    v = EvaluateComposite(i, ref pressedThisFrame);
                }
                else if (_bindings[i].isPartOfComposite || !Read(_bindings[i].effectivePath, out v, ref pressedThisFrame))
                {
                    continue;
                }
                float m = InputValues.Magnitude(v);
                if (m > best)
                {
                    best = m;
                    value = v;
                }
            }
            return best;
        }

        static bool Read(string path, out object value, ref bool pressedThisFrame)
        {
            InputControl control = InputControlPath.TryFindControl(path);
            value = control?.ReadValueAsObject();
            if (control is Controls.ButtonControl button && button.wasPressedThisFrame)
            {
                pressedThisFrame = true;
            }
            return control != null;
        }

        object EvaluateComposite(int index, ref bool pressedThisFrame)
        {
            if (!_composites.TryGetValue(index, out InputBindingComposite composite))
            {
                _composites[index] = composite = InputSystem.CreateComposite(_bindings[index].effectivePath);
            }
            if (composite == null)
            {
                return null;
            }
            var parts = new Dictionary<int, List<object>>();
            for (int j = index + 1; j < _bindings.Count && _bindings[j].isPartOfComposite; j++)
            {
                int part = InputBindingComposite.PartNumber(composite.GetType(), _bindings[j].name);
                if (part == 0 || !Read(_bindings[j].effectivePath, out object v, ref pressedThisFrame))
                {
                    continue;
                }
                if (!parts.TryGetValue(part, out List<object> list))
                {
                    parts[part] = list = new List<object>();
                }
                list.Add(v);
            }
            var context = new InputBindingCompositeContext { parts = parts };
            return composite.ReadValueAsObject(ref context);
        }

        // Once a frame: a button performs on press and cancels on release; a value performs
        // while it changes and is not zero, and cancels when it returns to zero.
        internal void Tick()
        {
            // Actions here are polled once a frame, unlike the Input System, which processes each
            // device state change, so several changes within one frame give at most one perform
            // here, apart from a tap.
            if (!enabled)
            {
                return;
            }
            float actuation = Evaluate(out object value, out bool pressedThisFrame);
            if (type == InputActionType.Button)
            {
                bool pressed = actuation >= 0.5f;
                if (_waitForRelease && pressed)
                {
                    return;
                }
                _waitForRelease = false;
                // a tap (down and up within one frame) still performs, with value 1
                if (phase == InputActionPhase.Waiting && (pressed || pressedThisFrame) && Perform(pressed ? value : 1f) && !pressed)
                {
                    Cancel();
                }
                else if (phase == InputActionPhase.Performed && !pressed)
                {
                    Cancel();
                }
            }
            else if (actuation > 0f)
            {
                if (phase == InputActionPhase.Waiting || !Equals(value, _value))
                {
                    Perform(value);
                }
            }
            else if (phase == InputActionPhase.Performed)
            {
                Cancel();
            }
        }

        // Started (when waiting) then performed; false when a handler disabled the action.
        bool Perform(object value)
        {
            _value = value;
            if (phase == InputActionPhase.Waiting)
            {
                phase = InputActionPhase.Started;
                Fire(started);
                if (phase != InputActionPhase.Started)
                {
                    return false;
                }
            }
            phase = InputActionPhase.Performed;
            Fire(performed);
            return phase == InputActionPhase.Performed;
        }

        void Cancel()
        {
            _value = null;
            phase = InputActionPhase.Canceled;
            Fire(canceled);
            if (phase == InputActionPhase.Canceled)
            {
                phase = InputActionPhase.Waiting;
            }
        }

        void Fire(Action<CallbackContext> handlers)
        {
            if (handlers == null)
            {
                return;
            }
            var context = new CallbackContext(phase, _value);
            foreach (Action<CallbackContext> handler in handlers.GetInvocationList())
            {
                try
                {
                    handler(context);
                }
                catch (Exception e)
                {
                    // the engine logs a failing handler and goes on with the others
                    Debug.LogError($"Exception in the {context.phase} handler of action '{name}': {e}");
                }
            }
        }

        // What a handler receives: the phase and the value at that moment.
        public struct CallbackContext
        {
            /// <summary>
            /// Only the phase and value are kept in this stub; the Input System's context also
            /// reports the action, the control and timing.
            /// </summary>
            readonly object _value;

            internal CallbackContext(InputActionPhase phase, object value)
            {
                this.phase = phase;
                _value = value;
            }

            public InputActionPhase phase { get; }
            public bool performed => phase == InputActionPhase.Performed;
            public bool canceled => phase == InputActionPhase.Canceled;
            public TValue ReadValue<TValue>() where TValue : struct => InputValues.Convert<TValue>(_value);
        }

        // Returned by AddCompositeBinding; With adds a named part.
        public struct CompositeSyntax
        {
            readonly InputAction _action;

            internal CompositeSyntax(InputAction action)
            {
                _action = action;
            }

            public CompositeSyntax With(string part, string path)
            {
                _action._bindings.Add(new InputBinding { name = part, path = path, isPartOfComposite = true });
                return this;
            }
        }
    }
}
