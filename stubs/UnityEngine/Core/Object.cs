// Stand-in for the engine's base Object: names, null-on-destroy, Destroy, Instantiate, Find.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        internal int instanceId = NewId();
        internal bool destroyed;

        public virtual string name { get; set; } = "";

        internal static int NewId()
        {
            return ++nextId;
        }

        static bool IsDead(Object o)
        {
            return o is null || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (IsDead(a) || IsDead(b))
            {
                return IsDead(a) && IsDead(b);
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsDead(o);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && destroyed;
        }

        public override int GetHashCode()
        {
            return instanceId;
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            if (!IsDead(obj))
            {
                Simulation.ScheduleDestroy(obj, t);
            }
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Simulation.Clone(original, parent, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Simulation.Clone(original, null, true, position, rotation);
        }

        // Only active objects of the loaded scene, as the engine does.
        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (GameObject go in Simulation.SceneObjects)
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (go is T g)
                {
                    found.Add(g);
                }
                foreach (Component c in go.components)
                {
                    if (c is T t)
                    {
                        found.Add(t);
                    }
                }
            }
            return found.ToArray();
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            // Unlike the engine's CreateInstance, this stub's version needs a public parameterless
            // constructor and sends no Awake or OnEnable to the new instance.
            return new T();
        }
    }
}
