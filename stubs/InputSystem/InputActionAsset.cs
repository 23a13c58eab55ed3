// Stand-in for the Input System's action asset, action maps and the PlayerInput component.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public class InputActionAsset : ScriptableObject
    {
        readonly List<InputActionMap> _maps = new List<InputActionMap>();

        // Host setup: a new map in this asset.
        public InputActionMap AddActionMap(string name)
        {
            // A duplicate map name is accepted here, and FindActionMap then returns the earlier
            // map. The Input System throws an InvalidOperationException for a map name the asset
            // already has.
            var map = new InputActionMap(name);
            _maps.Add(map);
            return map;
        }

        public InputActionMap FindActionMap(string name)
        {
            return _maps.Find(m => string.Equals(m.name, name, StringComparison.OrdinalIgnoreCase));
        }

        // "Action" or "Map/Action", case-insensitive; null when missing.
        public InputAction FindAction(string actionNameOrId)
        {
            if (actionNameOrId == null)
            {
                return null;
            }
            // Only names are matched here, so an action ID string is looked up as if it were a
            // name. The Input System also finds an action by its ID.
            int slash = actionNameOrId.IndexOf('/');
            if (slash >= 0)
            {
                return FindActionMap(actionNameOrId.Substring(0, slash))?.FindAction(actionNameOrId.Substring(slash + 1));
            }
            foreach (InputActionMap map in _maps)
            {
                if (map.FindAction(actionNameOrId) != null)
                {
                    return map.FindAction(actionNameOrId);
                }
            }
            return null;
        }

        public void Enable()
        {
            foreach (InputActionMap map in _maps)
            {
                map.Enable();
            }
        }

        public void Disable()
        {
            foreach (InputActionMap map in _maps)
            {
                map.Disable();
            }
        }
    }

    public sealed class InputActionMap
    {
        readonly List<InputAction> _actions = new List<InputAction>();

        public string name { get; }

        public InputActionMap(string name = null)
        {
            this.name = name;
        }

        // Host setup: a new action in this map, with an optional first binding.
        public InputAction AddAction(string name, InputActionType type = InputActionType.Value, string binding = null)
        {
            var action = new InputAction(name, type, binding);
            _actions.Add(action);
            return action;
        }

        public InputAction FindAction(string actionName)
        {
            return _actions.Find(a => string.Equals(a.name, actionName, StringComparison.OrdinalIgnoreCase));
        }

        public void Enable()
        {
            foreach (InputAction action in _actions)
            {
                action.Enable();
            }
        }

        public void Disable()
        {
            foreach (InputAction action in _actions)
            {
                action.Disable();
            }
        }
    }

    // Holds an action asset: enabled with the component, disabled (no handlers run) without it.
    public class PlayerInput : MonoBehaviour
    {
        [SerializeField]
        InputActionAsset m_Actions;
        [NonSerialized]
        bool _active; // between OnEnable and OnDisable

        public InputActionAsset actions
        {
            get => m_Actions;
            set
            {
                if (m_Actions == value)
                {
                    return;
                }
                if (_active)
                {
                    m_Actions?.Disable();
                }
                m_Actions = value;
                if (_active)
                {
                    m_Actions?.Enable();
                }
            }
        }

        // Host setup, as the engine's "invoke events" wiring: the handler gets started, performed and canceled.
        public void AddActionHandler(string actionName, Action<InputAction.CallbackContext> handler)
        {
            InputAction action = m_Actions?.FindAction(actionName);
            if (action == null)
            {
                throw new ArgumentException($"PlayerInput has no action '{actionName}'");
            }
            action.started += handler;
            action.performed += handler;
            action.canceled += handler;
        }

        void OnEnable()
        {
            _active = true;
            // This stub enables every map of the asset. The Input System's PlayerInput enables
            // only its current action map, which at start is the default map.
            m_Actions?.Enable();
        }

        void OnDisable()
        {
            _active = false;
            m_Actions?.Disable();
        }
    }
}
