// Stand-in for Unity's engine: Rigidbody and its enums
using System;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
    public enum RigidbodyInterpolation { None = 0, Interpolate = 1, Extrapolate = 2 }
    public enum CollisionDetectionMode { Discrete = 0, Continuous = 1, ContinuousDynamic = 2, ContinuousSpeculative = 3 }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32,
        FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        [SerializeField] float m_Mass = 1f;
        [SerializeField] float m_Drag;
        [SerializeField] float m_AngularDrag = 0.05f;
        [SerializeField] bool m_UseGravity = true;
        [SerializeField] bool m_IsKinematic;
        [SerializeField] RigidbodyConstraints m_Constraints;
        Vector3 m_Velocity, m_AngularVelocity, m_Force, m_Torque;
        Vector3? m_CenterOfMass, m_InertiaTensor;
        bool m_Sleeping;

        public float mass { get { return m_Mass; } set { m_Mass = Mathf.Max(value, 1E-07f); } }
        public float drag { get { return m_Drag; } set { m_Drag = value; } }
        public float angularDrag { get { return m_AngularDrag; } set { m_AngularDrag = value; } }
        public bool useGravity { get { return m_UseGravity; } set { m_UseGravity = value; } }
        public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }
        public RigidbodyConstraints constraints { get { return m_Constraints; } set { m_Constraints = value; } }
        public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; m_Sleeping = false; } }
        public Vector3 angularVelocity { get { return m_AngularVelocity; } set { m_AngularVelocity = value; m_Sleeping = false; } }
        public float maxAngularVelocity { get; set; } = 7f;
        public float maxDepenetrationVelocity { get; set; } = 1E+32f;
        public float sleepThreshold { get; set; } = 0.005f;
        public int solverIterations { get; set; } = 6;
        public int solverVelocityIterations { get; set; } = 1;
        public bool detectCollisions { get; set; } = true;
        public bool freezeRotation { get { return (m_Constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation; } set { m_Constraints = value ? m_Constraints | RigidbodyConstraints.FreezeRotation : m_Constraints & ~RigidbodyConstraints.FreezeRotation; } }
        public RigidbodyInterpolation interpolation { get; set; }
        public CollisionDetectionMode collisionDetectionMode { get; set; }

        public Vector3 centerOfMass { get { return m_CenterOfMass ?? Vector3.zero; } set { m_CenterOfMass = value; } }
        public void ResetCenterOfMass() { m_CenterOfMass = null; }
        public Vector3 worldCenterOfMass { get { return transform.TransformPoint(centerOfMass); } }

        public Vector3 inertiaTensor
        {
            get
            {
                if (m_InertiaTensor.HasValue) return m_InertiaTensor.Value;
                var box = GetComponentInChildren<Collider>(true);
                Vector3 s = box != null ? Vector3.Scale(box.LocalSize, transform.lossyScale) : Vector3.one;
                float k = m_Mass / 12f;
                return new Vector3(k * (s.y * s.y + s.z * s.z), k * (s.x * s.x + s.z * s.z), k * (s.x * s.x + s.y * s.y));
            }
            set { m_InertiaTensor = value; }
        }
        public Quaternion inertiaTensorRotation { get; set; } = Quaternion.identity;
        public void ResetInertiaTensor() { m_InertiaTensor = null; }

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        public void MovePosition(Vector3 position) { transform.position = position; }
        public void MoveRotation(Quaternion rot) { transform.rotation = rot; }

        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
        public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z), ForceMode.Force); }
        public void AddForce(float x, float y, float z, ForceMode mode) { AddForce(new Vector3(x, y, z), mode); }
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (m_IsKinematic) return;
            m_Sleeping = false;
            switch (mode)
            {
                case ForceMode.Force: m_Force += force; break;
                case ForceMode.Acceleration: m_Force += force * m_Mass; break;
                case ForceMode.Impulse: m_Velocity += force / m_Mass; break;
                case ForceMode.VelocityChange: m_Velocity += force; break;
            }
        }

        public void AddRelativeForce(Vector3 force) { AddForce(transform.TransformDirection(force), ForceMode.Force); }
        public void AddRelativeForce(Vector3 force, ForceMode mode) { AddForce(transform.TransformDirection(force), mode); }
        public void AddRelativeForce(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddRelativeForce(new Vector3(x, y, z), mode); }

        public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }
        public void AddTorque(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddTorque(new Vector3(x, y, z), mode); }
        public void AddTorque(Vector3 torque, ForceMode mode)
        {
            if (m_IsKinematic) return;
            m_Sleeping = false;
            switch (mode)
            {
                case ForceMode.Force: m_Torque += torque; break;
                case ForceMode.Acceleration: m_Torque += ApplyInertia(torque); break;
                case ForceMode.Impulse: m_AngularVelocity += SolveInertia(torque); break;
                case ForceMode.VelocityChange: m_AngularVelocity += torque; break;
            }
        }

        public void AddRelativeTorque(Vector3 torque) { AddTorque(transform.TransformDirection(torque), ForceMode.Force); }
        public void AddRelativeTorque(Vector3 torque, ForceMode mode) { AddTorque(transform.TransformDirection(torque), mode); }
        public void AddRelativeTorque(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddRelativeTorque(new Vector3(x, y, z), mode); }

        public void AddForceAtPosition(Vector3 force, Vector3 position) { AddForceAtPosition(force, position, ForceMode.Force); }
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
        {
            AddForce(force, mode);
            AddTorque(Vector3.Cross(position - worldCenterOfMass, force), mode);
        }

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius) { AddExplosionForce(explosionForce, explosionPosition, explosionRadius, 0f, ForceMode.Force); }
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier) { AddExplosionForce(explosionForce, explosionPosition, explosionRadius, upwardsModifier, ForceMode.Force); }
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
        {
            Vector3 center = worldCenterOfMass;
            Vector3 from = explosionPosition - Vector3.up * upwardsModifier;
            Vector3 d = center - from;
            float dist = d.magnitude;
            if (explosionRadius > 0f && Vector3.Distance(center, explosionPosition) > explosionRadius) return;
            float scale = explosionRadius > 0f ? 1f - Mathf.Clamp01(dist / explosionRadius) : 1f;
            AddForce((dist > 1E-6f ? d / dist : Vector3.up) * explosionForce * scale, mode);
        }

        public Vector3 GetPointVelocity(Vector3 worldPoint) { return m_Velocity + Vector3.Cross(m_AngularVelocity, worldPoint - worldCenterOfMass); }
        public Vector3 GetRelativePointVelocity(Vector3 relativePoint) { return GetPointVelocity(transform.TransformPoint(relativePoint)); }

        public void Sleep() { m_Sleeping = true; m_Velocity = m_AngularVelocity = Vector3.zero; }
        public void WakeUp() { m_Sleeping = false; }
        public bool IsSleeping() { return m_Sleeping; }

        Vector3 ApplyInertia(Vector3 angularAcceleration)
        {
            Vector3 l = transform.InverseTransformDirection(angularAcceleration);
            return transform.TransformDirection(Vector3.Scale(l, inertiaTensor));
        }

        Vector3 SolveInertia(Vector3 torque)
        {
            Vector3 l = transform.InverseTransformDirection(torque), i = inertiaTensor;
            return transform.TransformDirection(new Vector3(i.x > 0f ? l.x / i.x : 0f, i.y > 0f ? l.y / i.y : 0f, i.z > 0f ? l.z / i.z : 0f));
        }

        internal void Step(float dt)
        {
            if (m_IsKinematic || m_Sleeping) { m_Force = m_Torque = Vector3.zero; return; }
            Vector3 v = m_Velocity + m_Force / m_Mass * dt;
            if (m_UseGravity) v += Physics.gravity * dt;
            v *= Mathf.Clamp01(1f - m_Drag * dt);
            Vector3 w = m_AngularVelocity + SolveInertia(m_Torque) * dt;
            w *= Mathf.Clamp01(1f - m_AngularDrag * dt);
            if (w.magnitude > maxAngularVelocity) w = w.normalized * maxAngularVelocity;
            var c = m_Constraints;
            if ((c & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
            if ((c & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
            if ((c & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
            if ((c & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0f;
            if ((c & RigidbodyConstraints.FreezeRotationY) != 0) w.y = 0f;
            if ((c & RigidbodyConstraints.FreezeRotationZ) != 0) w.z = 0f;
            m_Velocity = v;
            m_AngularVelocity = w;
            m_Force = m_Torque = Vector3.zero;
            var t = transform;
            t.position += v * dt;
            float angle = w.magnitude * dt * Mathf.Rad2Deg;
            if (angle > 0f)
            {
                Vector3 com = worldCenterOfMass;
                var q = Quaternion.AngleAxis(angle, w);
                t.rotation = q * t.rotation;
                t.position = com + q * (t.position - com);
            }
        }
    }
}
