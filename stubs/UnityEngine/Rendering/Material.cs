// Stand-in for the engine's Material, Texture, Texture2D and Sprite: plain assets holding values.
using System.Collections.Generic;

namespace UnityEngine
{
    // A material is its main color, the float properties it was given and its enabled keywords.
    // Host side: `new Material("Seed", "_Emission", "_Gradient")` declares float properties at 0;
    // SetFloat on a new name declares it too. The color starts white.
    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly HashSet<string> keywords = new HashSet<string>();

        // The renderer that made this copy by reading Renderer.material, if any.
        internal Renderer instanceOwner;

        public Material(string name = "New Material", params string[] floatProperties)
        {
            this.name = name;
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
            color = source.color;
            keywords.UnionWith(source.keywords);
        }

        public Color color { get; set; } = Color.white;

        public bool HasProperty(string name)
        {
            return floats.ContainsKey(name);
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public float GetFloat(string name)
        {
            return floats.TryGetValue(name, out float v) ? v : 0f;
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
