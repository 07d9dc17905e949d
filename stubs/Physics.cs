// Stand-in for the Unity engine's physics: box colliders that send trigger messages, and rigidbodies
// that move by their velocity and fall to the ground at y = 0.
namespace UnityEngine
{
    public enum ForceMode
    {
        Force,
        Impulse
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        internal virtual Vector3 halfSize => Vector3.zero;
        internal Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        /// <summary>
        /// The axis-aligned boxes around the two objects overlap.
        /// </summary>
        internal bool Overlaps(Collider other)
        {
            Vector3 d = transform.position - other.transform.position, h = halfSize + other.halfSize;
            return System.Math.Abs(d.x) < h.x && System.Math.Abs(d.y) < h.y && System.Math.Abs(d.z) < h.z;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);
        internal override Vector3 halfSize => size / 2;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float angularDrag = 0.05f;
        public float mass = 1;
        public bool useGravity = true;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) =>
            velocity += force / mass * (mode == ForceMode.Impulse ? 1 : Time.fixedDeltaTime);

        // The stand-in has no mass distribution, so there is nothing to reset.
        public void ResetCenterOfMass() { }
        public void ResetInertiaTensor() { }

        internal void Step()
        {
            if (useGravity)
                velocity.y -= 9.81f * Time.fixedDeltaTime;
            transform.position += velocity * Time.fixedDeltaTime;
            if (useGravity && transform.position.y <= 0)
            {
                transform.position = new Vector3(transform.position.x, 0, transform.position.z);
                velocity.y = 0;
            }
        }
    }
}
