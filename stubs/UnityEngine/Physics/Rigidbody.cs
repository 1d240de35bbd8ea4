// Stand-in for Unity's Rigidbody and ForceMode: velocity integrated by Physics.Simulate, no solver (a falling body
// only comes to rest on the top of a collider without a body).
namespace UnityEngine
{
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public float drag = 0f;
        public float angularDrag = 0.05f;
        public bool useGravity = true;
        public bool isKinematic;
        public Vector3 velocity;
        public Vector3 angularVelocity;   // radians per second
        Vector3 _accel, _deltaV, _angAccel, _deltaW;   // gathered until the next step
        bool _sleeping;

        // Forces gathered since the last step, as acceleration or as an instant velocity change.
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            _sleeping = false;
            switch (mode)
            {
                case ForceMode.Force: _accel += force / mass; break;
                case ForceMode.Acceleration: _accel += force; break;
                case ForceMode.Impulse: _deltaV += force / mass; break;
                default: _deltaV += force; break;
            }
        }

        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            AddForce(transform.TransformDirection(force), mode);
        }

        // The push moves the body; the turn from the lever arm is given as torque on a unit inertia.
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            AddForce(force, mode);
            AddTorque(Vector3.Cross(position - transform.position, force), mode);
        }

        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            _sleeping = false;
            switch (mode)
            {
                case ForceMode.Force: _angAccel += torque / mass; break;
                case ForceMode.Acceleration: _angAccel += torque; break;
                case ForceMode.Impulse: _deltaW += torque / mass; break;
                default: _deltaW += torque; break;
            }
        }

        public void Sleep() { _sleeping = true; velocity = Vector3.zero; angularVelocity = Vector3.zero; }
        public void WakeUp() { _sleeping = false; }
        public bool IsSleeping() { return _sleeping; }

        internal void Step(float dt)
        {
            if (isKinematic) velocity = angularVelocity = Vector3.zero;   // as in Unity: a kinematic body does not keep a velocity
            if (isKinematic || _sleeping) { _accel = _deltaV = _angAccel = _deltaW = Vector3.zero; return; }
            Vector3 a = _accel + (useGravity ? Physics.gravity : Vector3.zero);
            velocity = (velocity + _deltaV + a * dt) * Mathf.Clamp01(1f - drag * dt);
            angularVelocity = (angularVelocity + _deltaW + _angAccel * dt) * Mathf.Clamp01(1f - angularDrag * dt);
            _accel = _deltaV = _angAccel = _deltaW = Vector3.zero;
            transform.position += velocity * dt;
            if (angularVelocity != Vector3.zero)
                transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity.normalized) * transform.rotation;
        }
    }
}
