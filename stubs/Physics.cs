// Stand-in for Unity's physics (Rigidbody, Collider, BoxCollider, Collision, ForceMode): just what the
// game's scripts call. UnityHost moves bodies by their velocity and tests boxes for overlap, without
// gravity or rotation.
using UnityEngine;

namespace UnityEngine
{
    public enum ForceMode
    {
        VelocityChange
    }

    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }

        /// <summary>
        ///  Adds the force as a change of velocity
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode)
        {
            velocity += force;
        }

        /// <summary>
        ///  Adds spin; the stand-in does not turn bodies
        /// </summary>
        public void AddTorque(Vector3 torque)
        {
            angularVelocity += torque;
        }
    }

    public class Collider : Behaviour
    {
        public bool isTrigger { get; set; }
    }

    /// <summary>
    ///  An axis-aligned box around the object's position
    /// </summary>
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = new Vector3(1f, 1f, 1f);

        internal bool Overlaps(BoxCollider other)
        {
            Vector3 d = (transform.position + center) - (other.transform.position + other.center);
            Vector3 reach = (size + other.size) / 2f;
            return System.Math.Abs(d.x) < reach.x && System.Math.Abs(d.y) < reach.y && System.Math.Abs(d.z) < reach.z;
        }
    }

    /// <summary>
    ///  What a collision message tells of the other object
    /// </summary>
    public class Collision
    {
        public Collision(GameObject other)
        {
            gameObject = other;
        }

        public GameObject gameObject { get; }
        public Transform transform { get { return gameObject.transform; } }
    }
}
