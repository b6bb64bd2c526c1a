// Stand-in for Unity's engine: Collider, BoxCollider, RaycastHit
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] bool m_IsTrigger;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(true); } }

        internal bool Live { get { return m_Enabled && !m_Destroyed && gameObject.activeInHierarchy; } }

        /// <summary>
        /// Collider itself acts as a unit box centred on its transform and only BoxCollider
        /// overrides the shape, so every collider here is bounded and ray-cast as a box, unlike
        /// Unity's own collider shapes.
        /// </summary>
        internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
        internal virtual Vector3 LocalSize { get { return Vector3.one; } }

        public Bounds bounds
        {
            get
            {
                var t = transform;
                Vector3 c = t.TransformPoint(LocalCenter);
                Vector3 e = Vector3.Scale(LocalSize, t.lossyScale) * 0.5f;
                e = new Vector3(Mathf.Abs(e.x), Mathf.Abs(e.y), Mathf.Abs(e.z));
                Quaternion q = t.rotation;
                Vector3 ax = q * new Vector3(e.x, 0f, 0f), ay = q * new Vector3(0f, e.y, 0f), az = q * new Vector3(0f, 0f, e.z);
                var ext = new Vector3(Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x), Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y), Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
                return new Bounds(c, ext * 2f);
            }
        }

        internal bool Cast(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = new RaycastHit();
            var t = transform;
            Vector3 s = t.lossyScale;
            s = new Vector3(Mathf.Abs(s.x) < 1E-6f ? 1E-6f : s.x, Mathf.Abs(s.y) < 1E-6f ? 1E-6f : s.y, Mathf.Abs(s.z) < 1E-6f ? 1E-6f : s.z);
            Quaternion inv = Quaternion.Inverse(t.rotation);
            Vector3 o = inv * (ray.origin - t.TransformPoint(LocalCenter));
            Vector3 d = inv * ray.direction;
            o = new Vector3(o.x / s.x, o.y / s.y, o.z / s.z);
            d = new Vector3(d.x / s.x, d.y / s.y, d.z / s.z);
            Vector3 half = LocalSize * 0.5f;
            half = new Vector3(Mathf.Abs(half.x), Mathf.Abs(half.y), Mathf.Abs(half.z));
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            int axis = 0;
            float sign = 1f;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(d[i]) < 1E-12f)
                {
                    if (o[i] < -half[i] || o[i] > half[i]) return false;
                    continue;
                }
                float t1 = (-half[i] - o[i]) / d[i], t2 = (half[i] - o[i]) / d[i];
                float sg = -1f;
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; sg = 1f; }
                if (t1 > tmin) { tmin = t1; axis = i; sign = sg; }
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return false;
            }
            if (tmin < 0f || tmin > maxDistance) return false;
            Vector3 n = Vector3.zero;
            n[axis] = sign;
            n = new Vector3(n.x / s.x, n.y / s.y, n.z / s.z);
            hit.m_Point = ray.origin + ray.direction * tmin;
            hit.m_Normal = (t.rotation * n).normalized;
            hit.m_Distance = tmin;
            hit.m_Collider = this;
            return true;
        }

    }

    public class BoxCollider : Collider
    {
        [SerializeField] Vector3 m_Center;
        [SerializeField] Vector3 m_Size = Vector3.one;

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public Vector3 size { get { return m_Size; } set { m_Size = value; } }
        internal override Vector3 LocalCenter { get { return m_Center; } }
        internal override Vector3 LocalSize { get { return m_Size; } }
    }

    public struct RaycastHit
    {
        internal Vector3 m_Point;
        internal Vector3 m_Normal;
        internal float m_Distance;
        internal Collider m_Collider;

        public Vector3 point { get { return m_Point; } set { m_Point = value; } }
        public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
        public float distance { get { return m_Distance; } set { m_Distance = value; } }
        public Collider collider { get { return m_Collider; } }
        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
    }
}
