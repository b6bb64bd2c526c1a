// Stand-in for Unity's engine: Camera (projection math)

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        [SerializeField] float m_FieldOfView = 60f;
        [SerializeField] float m_NearClipPlane = 0.3f;
        [SerializeField] Rect m_Rect = new Rect(0f, 0f, 1f, 1f);
        [SerializeField] float m_Depth;
        [SerializeField] int m_CullingMask = -1;
        [SerializeField] CameraClearFlags m_ClearFlags = CameraClearFlags.Skybox;
        float? m_Aspect;

        public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
        public float nearClipPlane { get { return m_NearClipPlane; } set { m_NearClipPlane = value; } }
        public Rect rect { get { return m_Rect; } set { m_Rect = value; } }
        public float depth { get { return m_Depth; } set { m_Depth = value; } }
        public int cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }
        public CameraClearFlags clearFlags { get { return m_ClearFlags; } set { m_ClearFlags = value; } }
        public bool allowHDR { get; set; }
        public bool allowMSAA { get; set; } = true;
        public float aspect { get { return m_Aspect ?? (pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f); } set { m_Aspect = value; } }

        public Rect pixelRect
        {
            get
            {
                float w = Screen.width, h = Screen.height;
                float x0 = Mathf.Clamp01(m_Rect.xMin) * w, y0 = Mathf.Clamp01(m_Rect.yMin) * h;
                return new Rect(x0, y0, Mathf.Clamp01(m_Rect.xMax) * w - x0, Mathf.Clamp01(m_Rect.yMax) * h - y0);
            }
            set
            {
                float w = Screen.width, h = Screen.height;
                m_Rect = new Rect(value.x / w, value.y / h, value.width / w, value.height / h);
            }
        }

        public int pixelWidth { get { return (int)pixelRect.width; } }
        public int pixelHeight { get { return (int)pixelRect.height; } }

        public static Camera main
        {
            get
            {
                foreach (var c in Loop.FindAll(typeof(Camera)))
                    if (((Camera)c).enabled && ((Camera)c).CompareTag("MainCamera")) return (Camera)c;
                return null;
            }
        }

        /// <summary>
        /// Copies only the listed fields plus position, rotation and layer; allowHDR and allowMSAA
        /// are left as they were, unlike Unity, which copies all camera settings.
        /// </summary>
        public void CopyFrom(Camera other)
        {
            m_FieldOfView = other.m_FieldOfView; m_NearClipPlane = other.m_NearClipPlane; m_Rect = other.m_Rect;
            m_Depth = other.m_Depth; m_CullingMask = other.m_CullingMask; m_ClearFlags = other.m_ClearFlags; m_Aspect = other.m_Aspect;
            transform.position = other.transform.position;
            transform.rotation = other.transform.rotation;
            gameObject.layer = other.gameObject.layer;
        }

        float HalfHeight(float z) { return z * Mathf.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad); }

        /// <summary>
        /// Only a perspective model built from fieldOfView and aspect is used, with no projection
        /// matrix and no orthographic mode, unlike Unity.
        /// </summary>
        Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float hh = HalfHeight(l.z), hw = hh * aspect;
            return new Vector3((l.x / hw + 1f) * 0.5f, (l.y / hh + 1f) * 0.5f, l.z);
        }

        Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float hh = HalfHeight(position.z), hw = hh * aspect;
            var l = new Vector3((position.x * 2f - 1f) * hw, (position.y * 2f - 1f) * hh, position.z);
            return transform.position + transform.rotation * l;
        }

        Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
        }

        Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }
    }
}
