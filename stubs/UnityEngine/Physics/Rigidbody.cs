// Stand-in for the Unity engine's Rigidbody and ConstantForce (UnityEngine): bodies moved by the plain physics step.
namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Acceleration = 5,
        Impulse = 1,
        VelocityChange = 2
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f;
        public float drag;
        public bool useGravity = true;
        public bool isKinematic;

        private Vector3 pendingAcceleration;
        private Vector3 pendingVelocityChange;

        public void AddForce(Vector3 force)
        {
            AddForce(force, ForceMode.Force);
        }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: pendingAcceleration += force / mass; break;
                case ForceMode.Acceleration: pendingAcceleration += force; break;
                case ForceMode.Impulse: pendingVelocityChange += force / mass; break;
                default: pendingVelocityChange += force; break;
            }
        }

        internal void Integrate(float dt)
        {
            Vector3 acceleration = pendingAcceleration;
            Vector3 change = pendingVelocityChange;
            pendingAcceleration = Vector3.zero;
            pendingVelocityChange = Vector3.zero;
            if (isKinematic)
            {
                return;
            }
            if (useGravity)
            {
                acceleration += Physics.gravity;
            }
            ConstantForce constant = GetComponent<ConstantForce>();
            if (constant != null && constant.enabled)
            {
                acceleration += constant.force / mass;
            }
            velocity += acceleration * dt + change;
            if (drag > 0f)
            {
                velocity *= Mathf.Clamp01(1f - drag * dt);
            }
            // Position moves by velocity times dt with no collider contact or collision response,
            // whereas Unity's physics engine stops and deflects colliding rigidbodies.
            transform.position += velocity * dt;
        }
    }

    public class ConstantForce : Behaviour
    {
        public Vector3 force;
    }
}
