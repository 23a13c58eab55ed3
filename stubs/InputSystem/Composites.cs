// Stand-in for the Input System's binding composites (base class, context, 2D vector) and their attributes.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.InputSystem.Layouts;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
    // A composite binding computes one value from several part bindings.
    public abstract class InputBindingComposite
    {
        internal abstract object ReadValueAsObject(ref InputBindingCompositeContext context);

        static readonly Dictionary<Type, List<FieldInfo>> s_Parts = new Dictionary<Type, List<FieldInfo>>();

        // The [InputControl] int fields, in declaration order; each gets part number index + 1.
        internal static List<FieldInfo> PartFields(Type type)
        {
            if (s_Parts.TryGetValue(type, out List<FieldInfo> fields))
            {
                return fields;
            }
            fields = new List<FieldInfo>();
            foreach (FieldInfo f in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (f.FieldType == typeof(int) && f.GetCustomAttribute<InputControlAttribute>() != null)
                {
                    fields.Add(f);
                }
            }
            fields.Sort((x, y) => x.MetadataToken.CompareTo(y.MetadataToken));
            return s_Parts[type] = fields;
        }

        // The part number of a part name ("Up" -> the up field's number), 0 when unknown.
        internal static int PartNumber(Type type, string partName)
        {
            return PartFields(type).FindIndex(f => string.Equals(f.Name, partName, StringComparison.OrdinalIgnoreCase)) + 1;
        }
    }

    public abstract class InputBindingComposite<TValue> : InputBindingComposite where TValue : struct
    {
        public abstract TValue ReadValue(ref InputBindingCompositeContext context);
        internal override object ReadValueAsObject(ref InputBindingCompositeContext context) => ReadValue(ref context);
    }

    // Handed to a composite's ReadValue: reads the values of the controls bound to each part number.
    public struct InputBindingCompositeContext
    {
        internal Dictionary<int, List<object>> parts;

        // The largest value of the part's controls (default when none is bound).
        public TValue ReadValue<TValue>(int partNumber) where TValue : struct, IComparable<TValue>
            => Largest(partNumber, Comparer<TValue>.Default);

        // The largest value of the part's controls by the comparer.
        public TValue ReadValue<TValue, TComparer>(int partNumber, TComparer comparer = default)
            where TValue : struct
            where TComparer : IComparer<TValue>
            => Largest(partNumber, comparer == null ? Comparer<TValue>.Default : (IComparer<TValue>)comparer);

        public bool ReadValueAsButton(int partNumber) => ReadValue<float>(partNumber) >= 0.5f;

        TValue Largest<TValue>(int partNumber, IComparer<TValue> comparer) where TValue : struct
        {
            TValue best = default;
            if (parts != null && parts.TryGetValue(partNumber, out List<object> values))
            {
                for (int i = 0; i < values.Count; i++)
                {
                    TValue value = InputValues.Convert<TValue>(values[i]);
                    if (i == 0 || comparer.Compare(value, best) > 0)
                    {
                        best = value;
                    }
                }
            }
            return best;
        }
    }
}

namespace UnityEngine.InputSystem.Composites
{
    // The 2D vector composite ("2DVector"/"Dpad"): parts Up, Down, Left, Right -> normalized Vector2.
    [DisplayStringFormat("{up}/{left}/{down}/{right}")]
    public class Vector2Composite : InputBindingComposite<Vector2>
    {
        [InputControl(layout = "Button")] public int up;
        [InputControl(layout = "Button")] public int down;
        [InputControl(layout = "Button")] public int left;
        [InputControl(layout = "Button")] public int right;

        public override Vector2 ReadValue(ref InputBindingCompositeContext context)
        {
            float x = (context.ReadValueAsButton(right) ? 1f : 0f) - (context.ReadValueAsButton(left) ? 1f : 0f);
            float y = (context.ReadValueAsButton(up) ? 1f : 0f) - (context.ReadValueAsButton(down) ? 1f : 0f);
            var v = new Vector2(x, y);
            return v.magnitude > 1f ? v.normalized : v;
        }
    }
}

namespace UnityEngine.InputSystem.Layouts
{
    // Marks a composite's int field as a part; the field receives the part number.
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Class, AllowMultiple = true)]
    public sealed class InputControlAttribute : Attribute
    {
        public string layout { get; set; }
    }
}

namespace UnityEngine.InputSystem.Utilities
{
    public sealed class DisplayStringFormatAttribute : Attribute
    {
        public DisplayStringFormatAttribute(string formatString)
        {
        }
    }

    public struct Vector2MagnitudeComparer : IComparer<Vector2>
    {
        public int Compare(Vector2 x, Vector2 y) => x.magnitude.CompareTo(y.magnitude);
    }
}
