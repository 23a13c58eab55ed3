// Stand-in for the render pipeline's Volume, VolumeProfile and volume parameters (values only).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Rendering
{
    public class Volume : Behaviour
    {
        public VolumeProfile sharedProfile;
        VolumeProfile instance;

        // This volume's own copy of sharedProfile, made on first access (as the engine does).
        public VolumeProfile profile
        {
            get
            {
                if (instance == null && sharedProfile != null)
                {
                    instance = sharedProfile.Copy();
                }
                return instance;
            }
        }
    }

    public class VolumeProfile : ScriptableObject
    {
        public List<VolumeComponent> components = new List<VolumeComponent>();

        public T Add<T>() where T : VolumeComponent, new()
        {
            var c = new T();
            components.Add(c);
            return c;
        }

        public bool TryGet<T>(out T component) where T : VolumeComponent
        {
            foreach (VolumeComponent c in components)
            {
                if (c is T t)
                {
                    component = t;
                    return true;
                }
            }
            component = null;
            return false;
        }

        internal VolumeProfile Copy()
        {
            var p = new VolumeProfile { name = name + "(Clone)" };
            foreach (VolumeComponent c in components)
            {
                p.components.Add(c.Copy());
            }
            return p;
        }
    }

    public class VolumeComponent : ScriptableObject
    {
        IEnumerable<FieldInfo> Fields()
        {
            for (Type t = GetType(); t != typeof(ScriptableObject); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    yield return f;
                }
            }
        }

        // A copy whose parameters are copies too.
        internal VolumeComponent Copy()
        {
            var c = (VolumeComponent)Activator.CreateInstance(GetType());
            c.name = name;
            foreach (FieldInfo f in Fields())
            {
                object v = f.GetValue(this);
                f.SetValue(c, v is VolumeParameter p ? p.Copy() : v);
            }
            return c;
        }
    }

    public abstract class VolumeParameter
    {
        internal VolumeParameter Copy() => (VolumeParameter)MemberwiseClone();
    }

    public class VolumeParameter<T> : VolumeParameter
    {
        protected T m_Value;

        public VolumeParameter(T value = default)
        {
            m_Value = value;
        }

        public virtual T value
        {
            get => m_Value;
            set => m_Value = value;
        }

        public static implicit operator T(VolumeParameter<T> p) => p.value;
    }

    public class FloatParameter : VolumeParameter<float>
    {
        public FloatParameter(float value) : base(value)
        {
        }
    }

    // Never below min.
    public class MinFloatParameter : FloatParameter
    {
        public float min;

        public MinFloatParameter(float value, float min) : base(value)
        {
            this.min = min;
        }

        public override float value
        {
            get => m_Value;
            set => m_Value = Mathf.Max(value, min);
        }
    }
}
