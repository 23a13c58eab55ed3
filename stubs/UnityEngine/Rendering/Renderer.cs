// Stand-in for the engine's renderers: materials (with instance copies), visibility, line points.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;

        public Material sharedMaterial { get; set; }

        // The shared material as this renderer's own copy, made on first access.
        public Material material
        {
            get
            {
                Material m = sharedMaterial;
                if (m != null && !ReferenceEquals(m.instanceOwner, this))
                {
                    sharedMaterial = new Material(m) { name = m.name + " (Instance)", instanceOwner = this };
                }
                return sharedMaterial;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    // Points of a line; only stored, nothing is drawn.
    public class LineRenderer : Renderer
    {
        [SerializeField] List<Vector3> points = new List<Vector3>();

        public int positionCount
        {
            get => points.Count;
            set
            {
                value = System.Math.Max(0, value);
                if (value < points.Count)
                {
                    points.RemoveRange(value, points.Count - value);
                }
                while (points.Count < value)
                {
                    points.Add(Vector3.zero);
                }
            }
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index >= 0 && index < points.Count)
            {
                points[index] = position;
            }
        }
    }
}
