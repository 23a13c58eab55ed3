// Stand-in for the Input System's static InputSystem class (frame tick, composite registry).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine.InputSystem.Composites;

namespace UnityEngine.InputSystem
{
    public static class InputSystem
    {
        internal static readonly List<InputAction> s_EnabledActions = new List<InputAction>();
        internal static readonly List<InputActionRebindingExtensions.RebindingOperation> s_Rebinds =
            new List<InputActionRebindingExtensions.RebindingOperation>();
        /// <summary>
        /// Only the two-dimensional vector composite is registered at start, under both of its
        /// names. The Input System also registers axis, 3D vector and modifier composites, so a
        /// name such as "1DAxis" fails here unless it is registered first.
        /// </summary>
        static readonly Dictionary<string, Type> s_Composites = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase)
        {
            { "2DVector", typeof(Vector2Composite) },
            { "Dpad", typeof(Vector2Composite) },
        };

        // Called by the frame loop right after the keyboard/mouse state is updated, before Update.
        internal static void Tick()
        {
            foreach (InputAction action in s_EnabledActions.ToArray())
            {
                action.Tick();
            }
            foreach (InputActionRebindingExtensions.RebindingOperation op in s_Rebinds.ToArray())
            {
                op.Poll();
            }
        }

        // Called by Simulation.Reset: forgets enabled actions and running rebinds (registrations stay).
        internal static void ResetState()
        {
            foreach (InputAction action in s_EnabledActions)
            {
                action.ResetQuietly();
            }
            s_EnabledActions.Clear();
            s_Rebinds.Clear();
        }

        // Registers a composite under the given name, else its type name with and without "Composite".
        public static void RegisterBindingComposite<T>(string name = null) where T : InputBindingComposite
        {
            string typeName = typeof(T).Name;
            s_Composites[name ?? typeName] = typeof(T);
            if (name == null && typeName.EndsWith("Composite") && typeName != "Composite")
            {
                s_Composites[typeName.Substring(0, typeName.Length - "Composite".Length)] = typeof(T);
            }
        }

        // "Name(field=value,...)" -> a composite instance with its part numbers and parameters set.
        internal static InputBindingComposite CreateComposite(string path)
        {
            string[] split = path.Split('(', ')');
            if (!s_Composites.TryGetValue(split[0].Trim(), out Type type))
            {
                Debug.LogError($"No binding composite named '{split[0]}' is registered");
                return null;
            }
            var composite = (InputBindingComposite)Activator.CreateInstance(type);
            List<FieldInfo> parts = InputBindingComposite.PartFields(type);
            for (int i = 0; i < parts.Count; i++)
            {
                parts[i].SetValue(composite, i + 1);
            }
            foreach (string pair in split.Length > 1 ? split[1].Split(',') : new string[0])
            {
                string[] kv = pair.Split('=');
                FieldInfo field = kv.Length == 2 ? type.GetField(kv[0].Trim(), BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase) : null;
                if (field != null)
                {
                    // Parameter values go through Convert.ChangeType, which throws for an
                    // enum-typed field. The Input System accepts an enum parameter by name or
                    // number. Numeric, boolean and string fields convert the same way in both.
                    field.SetValue(composite, Convert.ChangeType(kv[1].Trim(), field.FieldType, CultureInfo.InvariantCulture));
                }
            }
            return composite;
        }
    }
}
