// Stand-in for Unity's engine: Rigidbody and its enums
using System;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32,
        FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        [SerializeField] float m_Mass = 1f;
        [SerializeField] float m_AngularDrag = 0.05f;
        [SerializeField] bool m_UseGravity = true;
        [SerializeField] bool m_IsKinematic;
        [SerializeField] RigidbodyConstraints m_Constraints;
        Vector3 m_Velocity, m_AngularVelocity, m_Force, m_Torque;

        public float mass { get { return m_Mass; } set { m_Mass = Mathf.Max(value, 1E-07f); } }
        public bool useGravity { get { return m_UseGravity; } set { m_UseGravity = value; } }
        public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }
        public RigidbodyConstraints constraints { get { return m_Constraints; } set { m_Constraints = value; } }
        public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
        public Vector3 angularVelocity { get { return m_AngularVelocity; } set { m_AngularVelocity = value; } }
        public float maxAngularVelocity { get; set; } = 7f;

        Vector3 inertiaTensor
        {
            get
            {
                var box = GetComponentInChildren<Collider>(true);
                Vector3 s = box != null ? Vector3.Scale(box.LocalSize, transform.lossyScale) : Vector3.one;
                float k = m_Mass / 12f;
                return new Vector3(k * (s.y * s.y + s.z * s.z), k * (s.x * s.x + s.z * s.z), k * (s.x * s.x + s.y * s.y));
            }
        }

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (m_IsKinematic) return;
            switch (mode)
            {
                case ForceMode.Force: m_Force += force; break;
                case ForceMode.Acceleration: m_Force += force * m_Mass; break;
                case ForceMode.Impulse: m_Velocity += force / m_Mass; break;
                case ForceMode.VelocityChange: m_Velocity += force; break;
            }
        }

        public void AddRelativeTorque(Vector3 torque, ForceMode mode)
        {
            if (m_IsKinematic) return;
            torque = transform.TransformDirection(torque);
            switch (mode)
            {
                case ForceMode.Force: m_Torque += torque; break;
                case ForceMode.Acceleration: m_Torque += ApplyInertia(torque); break;
                case ForceMode.Impulse: m_AngularVelocity += SolveInertia(torque); break;
                case ForceMode.VelocityChange: m_AngularVelocity += torque; break;
            }
        }

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            Vector3 center = transform.position;
            Vector3 d = center - explosionPosition;
            float dist = d.magnitude;
            if (explosionRadius > 0f && Vector3.Distance(center, explosionPosition) > explosionRadius) return;
            float scale = explosionRadius > 0f ? 1f - Mathf.Clamp01(dist / explosionRadius) : 1f;
            AddForce((dist > 1E-6f ? d / dist : Vector3.up) * explosionForce * scale, ForceMode.Force);
        }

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

        /// <summary>
        /// Velocity and pose are only integrated: no contacts are solved and bodies never sleep, so
        /// unlike Unity a falling body passes through colliders beneath it.
        /// </summary>
        internal void Step(float dt)
        {
            if (m_IsKinematic) { m_Force = m_Torque = Vector3.zero; return; }
            Vector3 v = m_Velocity + m_Force / m_Mass * dt;
            if (m_UseGravity) v += Physics.gravity * dt;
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
                Vector3 com = t.position;
                var q = Quaternion.AngleAxis(angle, w);
                t.rotation = q * t.rotation;
                t.position = com + q * (t.position - com);
            }
        }
    }
}
