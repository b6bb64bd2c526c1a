// Stand-in for Unity's engine: renderers, materials, shaders, textures, meshes, sprites (values only)
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        static readonly HashSet<string> Known = new HashSet<string> { "Standard", "Unlit/Color", "Unlit/Texture", "UI/Default", "Sprites/Default" };
        static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();

        public static Shader Find(string name)
        {
            // Only the five names in Known are found; Unity also finds other shaders included in
            // the build, which give null in this stub.
            if (string.IsNullOrEmpty(name) || !Known.Contains(name)) return null;
            Shader s;
            if (!s_Shaders.TryGetValue(name, out s) || !s) s_Shaders[name] = s = new Shader { name = name };
            return s;
        }

        public static int PropertyToID(string name)
        {
            int id;
            if (!s_Ids.TryGetValue(name, out id)) s_Ids[name] = id = s_Ids.Count + 1;
            return id;
        }

        internal static string IdToName(int id)
        {
            foreach (var p in s_Ids) if (p.Value == id) return p.Key;
            return "#" + id;
        }

        /// <summary>
        /// Empty in this stub, so no global value is stored; in Unity this sets the color for every
        /// shader that reads that property.
        /// </summary>
        public static void SetGlobalColor(string name, Color value) { }
    }

    public class Material : Object
    {
        Dictionary<string, object> m_Values = new Dictionary<string, object>();

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; m_Values = new Dictionary<string, object>(source.m_Values); name = source.name; }

        public Shader shader { get; set; }

        public Color color { get { return Get("_Color", Color.white); } set { SetColor("_Color", value); } }

        T Get<T>(string key, T fallback) { object v; return m_Values.TryGetValue(key, out v) && v is T ? (T)v : fallback; }

        public void SetFloat(string name, float value) { m_Values[name] = value; }
        public void SetFloat(int nameID, float value) { SetFloat(Shader.IdToName(nameID), value); }
        public float GetFloat(string name) { return Get(name, 0f); }
        public void SetColor(string name, Color value) { m_Values[name] = value; }
        public void SetTexture(string name, Texture value) { m_Values[name] = value; }
        public Texture GetTexture(string name) { return Get<Texture>(name, null); }

        internal override Object CloneAsset()
        {
            var m = (Material)base.CloneAsset();
            m.m_Values = new Dictionary<string, object>(m_Values);
            return m;
        }
    }

    public class Texture : Object { }

    public class Texture2D : Texture
    {
        /// <summary>
        /// Width and height are ignored here, unlike Unity, which creates a texture of that size.
        /// </summary>
        public Texture2D(int width, int height) { }
    }

    public class RenderTexture : Texture { }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        float pixelsPerUnit { get; set; } = 100f;

        /// <summary>
        /// The pivot argument is ignored and not kept, unlike Unity, whose sprite stores it.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture, rect = rect, pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
        }
    }

    public sealed class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];

        public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = (Vector3[])value.Clone(); RecalculateBounds(); } }
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Vector2[] uv2 { get; set; } = new Vector2[0];
        public Bounds bounds { get; set; }

        void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { bounds = new Bounds(); return; }
            var b = new Bounds(m_Vertices[0], Vector3.zero);
            foreach (var v in m_Vertices) b.Encapsulate(v);
            bounds = b;
        }

        public void Clear() { m_Vertices = new Vector3[0]; uv = new Vector2[0]; uv2 = new Vector2[0]; }

        internal override Object CloneAsset()
        {
            var m = (Mesh)base.CloneAsset();
            m.m_Vertices = (Vector3[])m_Vertices.Clone();
            return m;
        }
    }

    public sealed class MeshFilter : Component
    {
        [SerializeField] Mesh m_Mesh;
        bool m_Instanced;

        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; m_Instanced = false; } }

        public Mesh mesh
        {
            get
            {
                if (!m_Instanced && m_Mesh != null) { m_Mesh = (Mesh)m_Mesh.CloneAsset(); m_Mesh.name = m_Mesh.name + " Instance"; m_Instanced = true; }
                if (m_Mesh == null) { m_Mesh = new Mesh(); m_Instanced = true; }
                return m_Mesh;
            }
            set { m_Mesh = value; m_Instanced = true; }
        }
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material[] m_Materials = new Material[0];
        bool m_Instanced;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        public Bounds bounds
        {
            get
            {
                var mf = GetComponent<MeshFilter>();
                Vector3 size = mf != null && mf.sharedMesh != null ? mf.sharedMesh.bounds.size : Vector3.zero;
                Vector3 center = mf != null && mf.sharedMesh != null ? mf.sharedMesh.bounds.center : Vector3.zero;
                // The mesh bounds are only moved and scaled, never rotated; Unity's renderer
                // bounds enclose the rotated mesh, so on a rotated object the two boxes differ.
                return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale));
            }
        }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { if (m_Materials.Length == 0) m_Materials = new Material[1]; else m_Materials = (Material[])m_Materials.Clone(); m_Materials[0] = value; m_Instanced = false; }
        }

        public Material[] sharedMaterials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = (Material[])value.Clone(); m_Instanced = false; } }

        public Material material
        {
            get { var m = materials; return m.Length > 0 ? m[0] : null; }
            set { sharedMaterial = value; m_Instanced = true; }
        }

        public Material[] materials
        {
            get
            {
                if (!m_Instanced)
                {
                    var copy = new Material[m_Materials.Length];
                    for (int i = 0; i < copy.Length; i++)
                        if (m_Materials[i] != null) { copy[i] = new Material(m_Materials[i]); copy[i].name = m_Materials[i].name + " (Instance)"; }
                    m_Materials = copy;
                    m_Instanced = true;
                }
                return (Material[])m_Materials.Clone();
            }
            set { m_Materials = (Material[])value.Clone(); m_Instanced = true; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer { }

    public class TrailRenderer : Renderer
    {
    }

    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
    }
}
