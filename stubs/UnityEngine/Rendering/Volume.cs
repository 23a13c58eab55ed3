// Stand-in for the render pipeline's Volume, VolumeProfile and volume parameters (values only).
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public class Volume : Behaviour
    {
        public VolumeProfile sharedProfile;

        // The profile itself: nothing here keeps an asset apart from the scene, so no copy is made.
        public VolumeProfile profile => sharedProfile;
    }

    public class VolumeProfile : ScriptableObject
    {
        readonly List<VolumeComponent> components = new List<VolumeComponent>();

        /// <summary>
        /// Adds a second component of the same type without complaint. Unity's VolumeProfile.Add
        /// throws when one of that type is already there.
        /// </summary>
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
    }

    public class VolumeComponent : ScriptableObject
    {
    }

    public class VolumeParameter<T>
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
    }

    // Never below min.
    public class MinFloatParameter : VolumeParameter<float>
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
