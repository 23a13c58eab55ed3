// Stand-in for the engine's Physics queries and fixed step (plain axis-aligned boxes, default friction).
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        // Boxes within both contact offsets (0.01 each by default) count as touching.
        private const float ContactSlop = 0.02f;
        private const int ResolveIterations = 4;
        // Friction of colliders without a physic material (0.6 dynamic and static, averaged).
        private const float Friction = 0.6f;

        // A pair of colliders, the same whichever comes first, and whether it is a trigger pair.
        private readonly struct PairKey : System.IEquatable<PairKey>
        {
            public readonly Collider A;
            public readonly Collider B;
            public readonly bool Trigger;

            public PairKey(Collider a, Collider b, bool trigger)
            {
                A = a;
                B = b;
                Trigger = trigger;
            }

            public bool Equals(PairKey o)
            {
                return Trigger == o.Trigger && ((ReferenceEquals(A, o.A) && ReferenceEquals(B, o.B)) || (ReferenceEquals(A, o.B) && ReferenceEquals(B, o.A)));
            }

            public override bool Equals(object obj)
            {
                return obj is PairKey k && Equals(k);
            }

            public override int GetHashCode()
            {
                return RuntimeHelpers.GetHashCode(A) ^ RuntimeHelpers.GetHashCode(B) ^ (Trigger ? 1 : 0);
            }
        }

        // Contact of a pair: point and normal pointing from B toward A.
        private struct Contact
        {
            public Vector3 Point;
            public Vector3 Normal;
        }

        private static Dictionary<PairKey, Contact> pairs = new Dictionary<PairKey, Contact>();
        private static readonly Dictionary<Rigidbody, Vector3> stepVelocity = new Dictionary<Rigidbody, Vector3>(ReferenceEqualityComparer.Instance);

        // One fixed step: integrate bodies, push them out of solids, send contact messages.
        internal static void Step(float dt)
        {
            if (dt <= 0f)
            {
                return;
            }
            var bodies = new List<Rigidbody>();
            List<Collider> colliders = LiveColliders(bodies);
            var owner = new Dictionary<Collider, Rigidbody>(ReferenceEqualityComparer.Instance);
            foreach (Collider c in colliders)
            {
                owner[c] = c.attachedRigidbody;
            }

            stepVelocity.Clear();
            foreach (Rigidbody rb in bodies)
            {
                if (!rb.isKinematic)
                {
                    rb.Integrate(dt, gravity);
                }
                stepVelocity[rb] = rb.velocity;   // before contacts take it away
            }

            Resolve(colliders, owner);
            Detect(colliders, owner);
        }

        // Forget the pairs tracked between steps and restore the default gravity.
        internal static void ResetState()
        {
            pairs = new Dictionary<PairKey, Contact>();
            stepVelocity.Clear();
            gravity = new Vector3(0f, -9.81f, 0f);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        // First collider along the ray, skipping the ones the ray starts in; triggers are hit too.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default(RaycastHit);
            float len = direction.magnitude;
            if (len < 1e-9f)
            {
                return false;
            }
            Vector3 d = direction * (1f / len);
            bool found = false;
            float best = maxDistance;
            foreach (Collider c in LiveColliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0)
                {
                    continue;
                }
                // The ray is tested against each collider's world axis-aligned box, so spheres,
                // capsules, mesh colliders and rotated boxes are hit on that box, unlike Unity,
                // which tests the real shape; the skip for a ray starting inside also uses the
                // box.
                c.GetMinMax(out Vector3 min, out Vector3 max);
                if (Inside(origin, min, max) || !Slab(origin, d, min, max, out float t) || t > best)
                {
                    continue;
                }
                best = t;
                hitInfo = new RaycastHit { point = origin + d * t, distance = t, collider = c };
                found = true;
            }
            return found;
        }

        // Colliders whose boxes meet the (rotated) query box.
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = AllLayers)
        {
            // The oriented query box is widened to its axis-aligned bounds and tested against
            // collider boxes. It can therefore return colliders near the corners that Unity's
            // exact oriented-box test would leave out.
            Vector3 e = Collider.RotatedExtents(orientation, Collider.Abs(halfExtents));
            Vector3 qmin = center - e;
            Vector3 qmax = center + e;
            var result = new List<Collider>();
            foreach (Collider c in LiveColliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0)
                {
                    continue;
                }
                c.GetMinMax(out Vector3 min, out Vector3 max);
                if (Overlaps(min, max, qmin, qmax, 0f))
                {
                    result.Add(c);
                }
            }
            return result.ToArray();
        }

        // Enabled colliders (and, when asked, bodies) on active scene objects.
        private static List<Collider> LiveColliders(List<Rigidbody> bodies = null)
        {
            var list = new List<Collider>();
            foreach (GameObject go in Simulation.SceneObjects)
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Collider c in go.GetComponents<Collider>())
                {
                    if (c.enabled)
                    {
                        list.Add(c);
                    }
                }
                if (bodies != null)
                {
                    bodies.AddRange(go.GetComponents<Rigidbody>());
                }
            }
            return list;
        }

        private static bool Dynamic(Rigidbody rb)
        {
            return rb != null && !rb.isKinematic;
        }

        // Push dynamic bodies out of solid colliders along the axis of least penetration.
        private static void Resolve(List<Collider> colliders, Dictionary<Collider, Rigidbody> owner)
        {
            for (int iter = 0; iter < ResolveIterations; iter++)
            {
                bool moved = false;
                foreach (Collider a in colliders)
                {
                    Rigidbody ra = owner[a];
                    if (!Dynamic(ra) || a.isTrigger)
                    {
                        continue;
                    }
                    foreach (Collider b in colliders)
                    {
                        Rigidbody rb = owner[b];
                        if (b.isTrigger || ReferenceEquals(a, b) || ReferenceEquals(ra, rb))
                        {
                            continue;
                        }
                        a.GetMinMax(out Vector3 amin, out Vector3 amax);
                        b.GetMinMax(out Vector3 bmin, out Vector3 bmax);
                        // Overlap is removed by moving transforms directly along one world axis,
                        // unlike Unity's solver, which works on the real shapes and their surface
                        // normals.
                        if (!Penetration(amin, amax, bmin, bmax, ra, out Vector3 n, out float depth))
                        {
                            continue;
                        }
                        // Two dynamic bodies share the push and the velocity by mass.
                        bool shared = Dynamic(rb) && !rb.Frozen(AxisConstraint(n));
                        float ma = System.Math.Max(ra.mass, 1e-6f);
                        float mb = shared ? System.Math.Max(rb.mass, 1e-6f) : 0f;
                        float wa = shared ? mb / (ma + mb) : 1f;
                        float wb = 1f - wa;
                        ra.transform.position += n * (depth * wa);
                        if (shared)
                        {
                            rb.transform.position -= n * (depth * wb);
                        }
                        Vector3 vb = shared ? rb.velocity : new Vector3(0f, 0f, 0f);
                        float rel = Vector3.Dot(ra.velocity - vb, n);
                        if (rel < 0f)
                        {
                            // Friction takes the sliding speed, at most Friction times the normal speed taken.
                            Vector3 slide = ra.velocity - vb - n * rel;
                            float speed = System.Math.Max(slide.magnitude, 1e-6f);
                            Vector3 dv = n * rel + slide * System.Math.Min(1f, -rel * Friction / speed);
                            ra.velocity -= dv * wa;
                            if (shared)
                            {
                                rb.velocity += dv * wb;
                            }
                        }
                        moved = true;
                    }
                }
                if (!moved)
                {
                    break;
                }
            }
        }

        private static RigidbodyConstraints AxisConstraint(Vector3 n)
        {
            return n.x != 0f ? RigidbodyConstraints.FreezePositionX
                 : n.y != 0f ? RigidbodyConstraints.FreezePositionY
                 : RigidbodyConstraints.FreezePositionZ;
        }

        // Shortest way to move box a out of box b along a free axis of body ra.
        private static bool Penetration(Vector3 amin, Vector3 amax, Vector3 bmin, Vector3 bmax, Rigidbody ra, out Vector3 normal, out float depth)
        {
            normal = new Vector3(0f, 0f, 0f);
            depth = float.MaxValue;
            if (!Overlaps(amin, amax, bmin, bmax, 0f))
            {
                return false;
            }
            for (int i = 0; i < 3; i++)
            {
                Vector3 axis = Axis(i);
                if (ra.Frozen(AxisConstraint(axis)))
                {
                    continue;
                }
                float up = Get(bmax, i) - Get(amin, i);     // move a toward +axis
                float down = Get(amax, i) - Get(bmin, i);   // move a toward -axis
                if (up <= 0f || down <= 0f)
                {
                    return false;
                }
                if (up < depth)
                {
                    depth = up;
                    normal = axis;
                }
                if (down < depth)
                {
                    depth = down;
                    normal = axis * -1f;
                }
            }
            return depth < float.MaxValue && depth > 1e-5f;
        }

        // Find the touching pairs, then send Enter/Stay/Exit for what changed since the last step.
        private static void Detect(List<Collider> colliders, Dictionary<Collider, Rigidbody> owner)
        {
            var current = new Dictionary<PairKey, Contact>();
            for (int i = 0; i < colliders.Count; i++)
            {
                Collider a = colliders[i];
                Rigidbody ra = owner[a];
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider b = colliders[j];
                    Rigidbody rb = owner[b];
                    if (ra != null && ReferenceEquals(ra, rb))
                    {
                        continue;
                    }
                    // Triggers need a body on one side; collisions need a dynamic one.
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (trigger ? ra == null && rb == null : !Dynamic(ra) && !Dynamic(rb))
                    {
                        continue;
                    }
                    a.GetMinMax(out Vector3 amin, out Vector3 amax);
                    b.GetMinMax(out Vector3 bmin, out Vector3 bmax);
                    if (Overlaps(amin, amax, bmin, bmax, ContactSlop))
                    {
                        current[new PairKey(a, b, trigger)] = MakeContact(amin, amax, bmin, bmax);
                    }
                }
            }

            var sends = new List<(PairKey key, Contact contact, string phase)>();
            foreach (KeyValuePair<PairKey, Contact> kv in current)
            {
                sends.Add((kv.Key, kv.Value, pairs.ContainsKey(kv.Key) ? "Stay" : "Enter"));
            }
            foreach (KeyValuePair<PairKey, Contact> kv in pairs)
            {
                // A side that is gone or inactive drops the pair silently.
                if (!current.ContainsKey(kv.Key) && kv.Key.A.Live && kv.Key.B.Live)
                {
                    sends.Add((kv.Key, kv.Value, "Exit"));
                }
            }
            pairs = current;

            foreach (var s in sends)
            {
                if (s.key.Trigger)
                {
                    SendTrigger(s.key.A, s.key.B, "OnTrigger" + s.phase);
                    SendTrigger(s.key.B, s.key.A, "OnTrigger" + s.phase);
                }
                else
                {
                    bool exit = s.phase == "Exit";
                    SendCollision(s.key.A, s.key.B, "OnCollision" + s.phase, s.contact.Point, s.contact.Normal, exit);
                    SendCollision(s.key.B, s.key.A, "OnCollision" + s.phase, s.contact.Point, s.contact.Normal * -1f, exit);
                }
            }
        }

        // Receivers: the collider's object, and its body's object when that is another one.
        private static void Deliver(Collider self, string method, object arg)
        {
            if (self == null)
            {
                return;
            }
            GameObject go = self.gameObject;
            Rigidbody body = self.attachedRigidbody;
            if (go != null)
            {
                Simulation.Send(go, method, arg);
            }
            if (body != null && body.gameObject != null && !ReferenceEquals(body.gameObject, go))
            {
                Simulation.Send(body.gameObject, method, arg);
            }
        }

        private static void SendTrigger(Collider self, Collider other, string method)
        {
            if (other != null)
            {
                Deliver(self, method, other);
            }
        }

        private static void SendCollision(Collider self, Collider other, string method, Vector3 point, Vector3 normal, bool exit)
        {
            if (self == null || other == null)
            {
                return;
            }
            Rigidbody mine = self.attachedRigidbody;
            Rigidbody theirs = other.attachedRigidbody;
            var collision = new Collision
            {
                collider = other,
                rigidbody = theirs,
                relativeVelocity = VelocityOf(mine) - VelocityOf(theirs),
                contacts = exit ? new ContactPoint[0] : new[] { new ContactPoint { point = point, normal = normal } }
            };
            Deliver(self, method, collision);
        }

        // Velocity of a body as it came into this step's contacts.
        private static Vector3 VelocityOf(Rigidbody rb)
        {
            if (rb == null || rb.isKinematic)
            {
                return new Vector3(0f, 0f, 0f);
            }
            return stepVelocity.TryGetValue(rb, out Vector3 v) ? v : rb.velocity;
        }

        // Point in the middle of the overlap; normal along its thinnest axis, from b toward a.
        private static Contact MakeContact(Vector3 amin, Vector3 amax, Vector3 bmin, Vector3 bmax)
        {
            // Each pair gets one contact point, at the centre of the box overlap, with a
            // world-axis normal, unlike Unity, which reports contact points and normals from the
            // real shapes.
            int axis = 0;
            float thinnest = float.MaxValue;
            var point = new float[3];
            for (int i = 0; i < 3; i++)
            {
                float lo = System.Math.Max(Get(amin, i), Get(bmin, i));
                float hi = System.Math.Min(Get(amax, i), Get(bmax, i));
                point[i] = (lo + hi) * 0.5f;
                if (hi - lo < thinnest)
                {
                    thinnest = hi - lo;
                    axis = i;
                }
            }
            float side = (Get(amin, axis) + Get(amax, axis)) - (Get(bmin, axis) + Get(bmax, axis));
            return new Contact
            {
                Point = new Vector3(point[0], point[1], point[2]),
                Normal = Axis(axis) * (side < 0f ? -1f : 1f)
            };
        }

        private static bool Overlaps(Vector3 amin, Vector3 amax, Vector3 bmin, Vector3 bmax, float slop)
        {
            return amin.x <= bmax.x + slop && bmin.x <= amax.x + slop
                && amin.y <= bmax.y + slop && bmin.y <= amax.y + slop
                && amin.z <= bmax.z + slop && bmin.z <= amax.z + slop;
        }

        private static bool Inside(Vector3 p, Vector3 min, Vector3 max)
        {
            return p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y && p.z >= min.z && p.z <= max.z;
        }

        // Slab test: distance to where the ray enters the box.
        private static bool Slab(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float tEnter)
        {
            tEnter = float.NegativeInfinity;
            float tExit = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float oi = Get(o, i);
                float di = Get(d, i);
                if (System.Math.Abs(di) < 1e-9f)
                {
                    if (oi < Get(min, i) || oi > Get(max, i))
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (Get(min, i) - oi) / di;
                float t2 = (Get(max, i) - oi) / di;
                float near = System.Math.Min(t1, t2);
                tExit = System.Math.Min(tExit, System.Math.Max(t1, t2));
                if (near > tEnter)
                {
                    tEnter = near;
                }
            }
            return tEnter >= 0f && tEnter <= tExit;
        }

        private static float Get(Vector3 v, int i)
        {
            return i == 0 ? v.x : i == 1 ? v.y : v.z;
        }

        private static Vector3 Axis(int i)
        {
            return i == 0 ? new Vector3(1f, 0f, 0f) : i == 1 ? new Vector3(0f, 1f, 0f) : new Vector3(0f, 0f, 1f);
        }
    }
}
