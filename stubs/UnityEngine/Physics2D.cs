// A stand-in for the Unity engine, not the engine: the 2D physics types as plain data. Nothing is
// simulated; the start stands in for the engine by moving objects and sending contacts.
using System;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public bool freezeRotation;
        public RigidbodyConstraints2D constraints;
        public bool isKinematic;

        public void MovePosition(Vector2 position)
        {
            transform.position = position;
        }
    }

    [Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePosition = 3,
        FreezeRotation = 4,
    }

    public class SpringJoint2D : Behaviour
    {
        public bool autoConfigureConnectedAnchor;
        public Rigidbody2D connectedBody;
        public float distance;
        public float dampingRatio;
        public bool enableCollision;
    }

    public class Collider2D : Behaviour
    {
    }

    public class Collision2D
    {
        /// <summary>
        /// The other object of the contact.
        /// </summary>
        public GameObject gameObject;
        public ContactPoint2D[] contacts;
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
    }
}
