// Stand-in for the engine's Rigidbody (plain physics, integrated by Physics.Step).
namespace UnityEngine
{
    [System.Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezePosition = 14,
        FreezeRotation = 112
    }

    /// <summary>
    /// This stub has no VelocityChange, which Unity's ForceMode also offers.
    /// </summary>
    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        Acceleration = 5
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;   // radians per second
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public bool useGravity = true;
        public bool isKinematic;
        public RigidbodyConstraints constraints;

        public bool freezeRotation
        {
            get { return (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation; }
            set
            {
                constraints = value ? constraints | RigidbodyConstraints.FreezeRotation
                                    : constraints & ~RigidbodyConstraints.FreezeRotation;
            }
        }

        // The body moves its own transform.
        public Vector3 position
        {
            // Read-only here; Unity's Rigidbody.position can also be set.
            get { return transform.position; }
        }

        // Velocity change from added forces, applied at the next physics step.
        private Vector3 addedVelocity;

        // Forces act over one fixed step, impulses whole; both wait for the next physics step.
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            float m = mass > 0f ? mass : 1f;
            switch (mode)
            {
                case ForceMode.Force: addedVelocity += force * (Time.fixedDeltaTime / m); break;
                case ForceMode.Acceleration: addedVelocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: addedVelocity += force * (1f / m); break;
            }
        }

        internal bool Frozen(RigidbodyConstraints c)
        {
            return (constraints & c) != 0;
        }

        // Zero the velocity on frozen position axes.
        internal void ApplyPositionConstraints()
        {
            if (Frozen(RigidbodyConstraints.FreezePositionX)) velocity.x = 0f;
            if (Frozen(RigidbodyConstraints.FreezePositionY)) velocity.y = 0f;
            if (Frozen(RigidbodyConstraints.FreezePositionZ)) velocity.z = 0f;
        }

        // One integration step: added forces, gravity, drag, constraints, then move and turn the transform.
        internal void Integrate(float dt, Vector3 gravity)
        {
            velocity += addedVelocity;
            addedVelocity = new Vector3(0f, 0f, 0f);
            if (useGravity)
            {
                velocity += gravity * dt;
            }
            velocity *= System.Math.Max(0f, 1f - drag * dt);
            ApplyPositionConstraints();
            transform.position += velocity * dt;

            angularVelocity *= System.Math.Max(0f, 1f - angularDrag * dt);
            if (Frozen(RigidbodyConstraints.FreezeRotationX)) angularVelocity.x = 0f;
            if (Frozen(RigidbodyConstraints.FreezeRotationY)) angularVelocity.y = 0f;
            if (Frozen(RigidbodyConstraints.FreezeRotationZ)) angularVelocity.z = 0f;
            float w = angularVelocity.magnitude;
            if (w > 1e-6f)
            {
                transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity * (1f / w)) * transform.rotation;
            }
        }
    }
}
