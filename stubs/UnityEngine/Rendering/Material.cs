// Stand-in for the engine's Material, Texture, Texture2D and Sprite: plain assets holding values.
using System.Collections.Generic;

namespace UnityEngine
{
    // A material is the set of shader properties it was given and its enabled keywords.
    // Host side: `new Material("Seed", "_Emission", "_Gradient")` declares float properties at 0
    // and the main color "_Color" white; SetFloat/SetColor on a new name declares it too.
    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly HashSet<string> keywords = new HashSet<string>();

        // The renderer that made this copy by reading Renderer.material, if any.
        internal Renderer instanceOwner;

        public Material(string name = "New Material", params string[] floatProperties)
        {
            this.name = name;
            colors["_Color"] = Color.white;
            foreach (string p in floatProperties)
            {
                floats[p] = 0f;
            }
        }

        // Copy of another material: name, values and keywords.
        public Material(Material source)
        {
            name = source.name;
            foreach (KeyValuePair<string, float> kv in source.floats)
            {
                floats[kv.Key] = kv.Value;
            }
            foreach (KeyValuePair<string, Color> kv in source.colors)
            {
                colors[kv.Key] = kv.Value;
            }
            keywords.UnionWith(source.keywords);
        }

        // The main color is the "_Color" property.
        public Color color
        {
            get => GetColor("_Color");
            set => SetColor("_Color", value);
        }

        public bool HasProperty(string name)
        {
            return floats.ContainsKey(name) || colors.ContainsKey(name);
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public float GetFloat(string name)
        {
            return floats.TryGetValue(name, out float v) ? v : 0f;
        }

        public void SetColor(string name, Color value)
        {
            colors[name] = value;
        }

        public Color GetColor(string name)
        {
            return colors.TryGetValue(name, out Color c) ? c : new Color(0f, 0f, 0f, 0f);
        }

        public void EnableKeyword(string keyword)
        {
            keywords.Add(keyword);
        }
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    // Host side: `new Sprite { name = "Pressed" }`.
    public class Sprite : Object
    {
    }
}
