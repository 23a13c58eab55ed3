// Stand-in for the engine's renderers: materials (with instance copies), visibility, line points.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;

        [SerializeField] Material[] mats = new Material[0];

        public Material sharedMaterial
        {
            get => mats.Length > 0 ? mats[0] : null;
            set => SetSlot(0, value);
        }

        // The first material as this renderer's own copy, made on first access.
        public Material material
        {
            get => Own(0);
        }

        Material Own(int i)
        {
            if (i >= mats.Length || mats[i] == null)
            {
                return null;
            }
            Material m = mats[i];
            if (!ReferenceEquals(m.instanceOwner, this))
            {
                m = new Material(m) { name = m.name + " (Instance)", instanceOwner = this };
                SetSlot(i, m);
            }
            return m;
        }

        void SetSlot(int i, Material m)
        {
            var copy = new Material[System.Math.Max(mats.Length, i + 1)];
            mats.CopyTo(copy, 0);
            copy[i] = m;
            mats = copy;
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
