// Stand-in for the Input System's binding overrides and interactive rebinding.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public static class InputActionRebindingExtensions
    {
        public static void RemoveAllBindingOverrides(this InputAction action)
        {
            for (int i = 0; i < action.bindings.Count; i++)
            {
                action.SetOverride(i, null);
            }
        }

        // Waits for the next pressed control and makes it the override of the first binding that is not a composite.
        public static RebindingOperation PerformInteractiveRebinding(this InputAction action)
        {
            return new RebindingOperation(action);
        }

        public sealed class RebindingOperation : IDisposable
        {
            readonly List<string> _excluded = new List<string>();
            readonly List<string> _canceling = new List<string>();
            Action<RebindingOperation> _onComplete;
            Action<RebindingOperation> _onCancel;
            int _bindingIndex = -1;

            public InputAction action { get; }
            public bool started { get; private set; }

            internal RebindingOperation(InputAction action)
            {
                this.action = action;
            }

            public RebindingOperation WithControlsExcluding(string path)
            {
                _excluded.Add(path);
                return this;
            }

            public RebindingOperation WithCancelingThrough(string path)
            {
                _canceling.Add(path);
                return this;
            }

            public RebindingOperation OnComplete(Action<RebindingOperation> callback)
            {
                _onComplete = callback;
                return this;
            }

            public RebindingOperation OnCancel(Action<RebindingOperation> callback)
            {
                _onCancel = callback;
                return this;
            }

            /// <summary>
            /// This stub starts even while the action is enabled. The Input System refuses to
            /// rebind an enabled action and throws an InvalidOperationException.
            /// </summary>
            public RebindingOperation Start()
            {
                if (started)
                {
                    return this;
                }
                for (int i = 0; i < action.bindings.Count && _bindingIndex < 0; i++)
                {
                    if (!action.bindings[i].isComposite)
                    {
                        _bindingIndex = i;
                    }
                }
                if (_bindingIndex < 0)
                {
                    throw new InvalidOperationException($"Action '{action}' has no binding to rebind");
                }
                started = true;
                InputSystem.s_Rebinds.Add(this);
                return this;
            }

            public void Cancel()
            {
                if (!started)
                {
                    return;
                }
                Dispose();
                _onCancel?.Invoke(this);
            }

            public void Dispose()
            {
                started = false;
                InputSystem.s_Rebinds.Remove(this);
            }

            // Once a frame: a canceling control cancels; else the first pressed control not excluded completes.
            internal void Poll()
            {
                var pressed = new List<InputControl>();
                // Only the current keyboard and mouse are watched here. The Input System's
                // rebinding listens to input from every device.
                foreach (InputDevice device in new InputDevice[] { Keyboard.current, Mouse.current })
                {
                    foreach (InputControl control in device.Controls.Values)
                    {
                        if (control.WasActuatedThisFrame)
                        {
                            pressed.Add(control);
                        }
                    }
                }
                if (pressed.Exists(c => _canceling.Exists(p => InputControlPath.TryFindControl(p) == c)))
                {
                    Cancel();
                    return;
                }
                InputControl chosen = pressed.Find(c => !_excluded.Exists(p => InputControlPath.TryFindControl(p) == c));
                if (chosen == null)
                {
                    return;
                }
                action.SetOverride(_bindingIndex, "<" + chosen.device.name + ">/" + chosen.name);
                Dispose();
                _onComplete?.Invoke(this);
            }
        }
    }
}
