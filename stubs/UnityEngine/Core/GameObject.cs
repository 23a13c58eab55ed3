// Stand-in for the engine's GameObject: components, tags, layers, activation and lookups.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform transformComponent;
        internal bool activeFlag = true;
        internal bool isAsset;

        /// <summary>
        /// Any int is stored here. Unity only accepts layers 0 to 31 and logs an error for a value
        /// outside that range.
        /// </summary>
        public int layer;
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            transformComponent = new Transform();
            transformComponent.gameObject = this;
            components.Add(transformComponent);
            Simulation.Register(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        public Transform transform => transformComponent;
        public GameObject gameObject => this;
        public bool activeSelf => activeFlag;

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !activeFlag)
                {
                    return false;
                }
                Transform parent = transformComponent.parent;
                return parent == null ? !isAsset : parent.gameObject.activeInHierarchy;
            }
        }

        internal bool inScene => !destroyed && !transform.root.gameObject.isAsset;

        public void SetActive(bool value)
        {
            if (activeFlag == value)
            {
                return;
            }
            List<GameObject> tree = transform.Descendants().Select(t => t.gameObject).ToList();
            List<bool> before = tree.Select(g => g.activeInHierarchy).ToList();
            activeFlag = value;
            Simulation.ActivationChanged(tree, before);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>
        /// DisallowMultipleComponent is not checked here, so a second copy of such a component is
        /// added. Unity refuses it with an error and returns null.
        /// </summary>
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(require.requiredType) == null)
                {
                    AddComponent(require.requiredType);
                }
            }
            Component component;
            if (typeof(Transform).IsAssignableFrom(type))
            {
                component = transformComponent.ReplaceWith(type);
            }
            else
            {
                component = (Component)Activator.CreateInstance(type, true);
                component.gameObject = this;
                Simulation.FillSerializedDefaults(component);
                components.Add(component);
            }
            Simulation.Attached(component);
            return component;
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(type.IsInstanceOfType);
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return transform.Descendants()
                .Where(t => includeInactive || t.gameObject.activeInHierarchy || t.gameObject.isAssetTree)
                .SelectMany(t => t.gameObject.components.OfType<T>()).ToArray();
        }

        internal bool isAssetTree => transform.root.gameObject.isAsset && activeFlag;

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.TrimStart('/').Split('/', 2);
                GameObject root = Simulation.SceneObjects.FirstOrDefault(g => g.transform.parent == null && g.activeInHierarchy && g.name == parts[0]);
                Transform child = root != null ? root.transform.Find(parts[1]) : null;
                return child != null && child.gameObject.activeInHierarchy ? child.gameObject : null;
            }
            return Simulation.SceneObjects.FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindGameObjectsWithTag(tag).FirstOrDefault();
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // This stub has no list of defined tags, so an undefined tag simply finds nothing.
            // Unity throws a UnityException for a tag that is not defined.
            return Simulation.SceneObjects.Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
        }
    }
}
