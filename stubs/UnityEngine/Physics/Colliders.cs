// Stand-in for the engine's colliders: each one is an axis-aligned box taken from its transform.
namespace UnityEngine
{
    // Base collider; on its own (and as a mesh collider) it is the unit box of its transform.
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        // World axis-aligned bounds of the shape.
        public Bounds bounds
        {
            get
            {
                GetBox(out Vector3 center, out Vector3 extents);
                return new Bounds(center, extents * 2f);
            }
        }

        // Nearest Rigidbody on this object or a parent.
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody rb = t.GetComponent<Rigidbody>();
                    if (rb != null)
                    {
                        return rb;
                    }
                }
                return null;
            }
        }

        // Enabled, not destroyed, on an active object.
        internal bool Live
        {
            get { return this != null && enabled && gameObject.activeInHierarchy; }
        }

        // World centre and half extents of the shape.
        internal virtual void GetBox(out Vector3 center, out Vector3 extents)
        {
            center = transform.position;
            extents = RotatedExtents(transform.rotation, Abs(transform.lossyScale) * 0.5f);
        }

        internal void GetMinMax(out Vector3 min, out Vector3 max)
        {
            GetBox(out Vector3 c, out Vector3 e);
            min = c - e;
            max = c + e;
        }

        // Half extents of the world box around a rotated box of local half extents e.
        internal static Vector3 RotatedExtents(Quaternion rot, Vector3 e)
        {
            Vector3 ax = Abs(rot * new Vector3(1f, 0f, 0f)) * e.x;
            Vector3 ay = Abs(rot * new Vector3(0f, 1f, 0f)) * e.y;
            Vector3 az = Abs(rot * new Vector3(0f, 0f, 1f)) * e.z;
            return ax + ay + az;
        }

        internal static Vector3 Abs(Vector3 v)
        {
            return new Vector3(System.Math.Abs(v.x), System.Math.Abs(v.y), System.Math.Abs(v.z));
        }

        internal static float MaxComponent(Vector3 v)
        {
            return System.Math.Max(System.Math.Abs(v.x), System.Math.Max(System.Math.Abs(v.y), System.Math.Abs(v.z)));
        }

        // Box of a capsule: the segment along the axis widened by the radius.
        internal void CapsuleBox(Vector3 localCenter, float radius, float height, int direction, out Vector3 center, out Vector3 extents)
        {
            Vector3 s = Abs(transform.lossyScale);
            Vector3 axis = direction == 0 ? new Vector3(1f, 0f, 0f) : direction == 2 ? new Vector3(0f, 0f, 1f) : new Vector3(0f, 1f, 0f);
            float axisScale = direction == 0 ? s.x : direction == 2 ? s.z : s.y;
            float sideScale = direction == 0 ? System.Math.Max(s.y, s.z) : direction == 2 ? System.Math.Max(s.x, s.y) : System.Math.Max(s.x, s.z);
            float r = System.Math.Abs(radius) * sideScale;
            float half = System.Math.Max(0f, System.Math.Abs(height) * axisScale * 0.5f - r);
            center = transform.TransformPoint(localCenter);
            extents = Abs(transform.rotation * axis) * half + new Vector3(r, r, r);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1f, 1f, 1f);

        internal override void GetBox(out Vector3 c, out Vector3 extents)
        {
            Vector3 s = transform.lossyScale;
            Vector3 local = Abs(new Vector3(size.x * s.x, size.y * s.y, size.z * s.z)) * 0.5f;
            c = transform.TransformPoint(center);
            extents = RotatedExtents(transform.rotation, local);
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        // A cube of the sphere's diameter.
        internal override void GetBox(out Vector3 c, out Vector3 extents)
        {
            float r = System.Math.Abs(radius) * MaxComponent(transform.lossyScale);
            c = transform.TransformPoint(center);
            extents = new Vector3(r, r, r);
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;

        internal override void GetBox(out Vector3 c, out Vector3 extents)
        {
            CapsuleBox(center, radius, height, direction, out c, out extents);
        }
    }

    // A mesh collider is the unit box of its transform (no meshes here).
    public class MeshCollider : Collider
    {
        public bool convex;
    }

    // Upright capsule of the default size; only looked up by the scripts.
    public class CharacterController : Collider
    {
        internal override void GetBox(out Vector3 c, out Vector3 extents)
        {
            CapsuleBox(new Vector3(0f, 0f, 0f), 0.5f, 2f, 1, out c, out extents);
        }
    }
}
