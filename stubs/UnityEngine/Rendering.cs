// Stand-in for Unity's engine: renderers, materials, shaders, textures, meshes, sprites, fonts (values only)
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }
    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        internal static readonly string[] BuiltIn = { "Standard", "Unlit/Color", "Unlit/Texture", "UI/Default", "Sprites/Default" };
        internal static readonly HashSet<string> Known = new HashSet<string>(BuiltIn);
        static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();

        public static Shader Find(string name)
        {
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

        public static void SetGlobalFloat(string name, float value) { }
        public static void SetGlobalFloat(int nameID, float value) { }
        public static void SetGlobalColor(string name, Color value) { }
        public static void SetGlobalColor(int nameID, Color value) { }
        public static void SetGlobalVector(string name, Vector4 value) { }
        public static void SetGlobalVector(int nameID, Vector4 value) { }
        public static void SetGlobalTexture(string name, Texture value) { }
        public static void SetGlobalTexture(int nameID, Texture value) { }
    }

    public class Material : Object
    {
        Dictionary<string, object> m_Values = new Dictionary<string, object>();
        HashSet<string> m_Keywords = new HashSet<string>();

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; CopyPropertiesFromMaterial(source); name = source.name; renderQueue = source.renderQueue; }

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = -1;

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        public string[] shaderKeywords { get { return new List<string>(m_Keywords).ToArray(); } set { m_Keywords = new HashSet<string>(value); } }
        public void EnableKeyword(string keyword) { m_Keywords.Add(keyword); }
        public void DisableKeyword(string keyword) { m_Keywords.Remove(keyword); }
        public bool IsKeywordEnabled(string keyword) { return m_Keywords.Contains(keyword); }

        T Get<T>(string key, T fallback) { object v; return m_Values.TryGetValue(key, out v) && v is T ? (T)v : fallback; }

        public bool HasProperty(string name) { return true; }
        public bool HasProperty(int nameID) { return true; }
        public void SetFloat(string name, float value) { m_Values[name] = value; }
        public void SetFloat(int nameID, float value) { SetFloat(Shader.IdToName(nameID), value); }
        public float GetFloat(string name) { return Get(name, 0f); }
        public float GetFloat(int nameID) { return GetFloat(Shader.IdToName(nameID)); }
        public void SetInt(string name, int value) { SetFloat(name, value); }
        public void SetInt(int nameID, int value) { SetFloat(nameID, value); }
        public int GetInt(string name) { return (int)GetFloat(name); }
        public int GetInt(int nameID) { return (int)GetFloat(nameID); }
        public void SetColor(string name, Color value) { m_Values[name] = value; }
        public void SetColor(int nameID, Color value) { SetColor(Shader.IdToName(nameID), value); }
        public Color GetColor(string name) { return Get(name, name == "_Color" ? Color.white : Color.clear); }
        public Color GetColor(int nameID) { return GetColor(Shader.IdToName(nameID)); }
        public void SetVector(string name, Vector4 value) { m_Values[name] = value; }
        public void SetVector(int nameID, Vector4 value) { SetVector(Shader.IdToName(nameID), value); }
        public Vector4 GetVector(string name) { return Get(name, Vector4.zero); }
        public Vector4 GetVector(int nameID) { return GetVector(Shader.IdToName(nameID)); }
        public void SetTexture(string name, Texture value) { m_Values[name] = value; }
        public void SetTexture(int nameID, Texture value) { SetTexture(Shader.IdToName(nameID), value); }
        public Texture GetTexture(string name) { return Get<Texture>(name, null); }
        public Texture GetTexture(int nameID) { return GetTexture(Shader.IdToName(nameID)); }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            m_Values = new Dictionary<string, object>(mat.m_Values);
            m_Keywords = new HashSet<string>(mat.m_Keywords);
        }

        internal override Object CloneAsset()
        {
            var m = (Material)base.CloneAsset();
            m.m_Values = new Dictionary<string, object>(m_Values);
            m.m_Keywords = new HashSet<string>(m_Keywords);
            return m;
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; } = 2;
        public virtual int height { get; set; } = 2;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { }
        public void Apply() { }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
        public int depth { get; set; }
        public static RenderTexture active { get; set; }
        public bool IsCreated() { return true; }
        public bool Create() { return true; }
        public void Release() { }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect { get { return rect; } }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f)); } }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
        }
    }

    public sealed class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
        public int fontSize { get { return 16; } }
    }

    public sealed class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];

        public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = (Vector3[])value.Clone(); RecalculateBounds(); } }
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Vector2[] uv2 { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public int[] triangles { get; set; } = new int[0];
        public Bounds bounds { get; set; }
        public int vertexCount { get { return m_Vertices.Length; } }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { bounds = new Bounds(); return; }
            var b = new Bounds(m_Vertices[0], Vector3.zero);
            foreach (var v in m_Vertices) b.Encapsulate(v);
            bounds = b;
        }

        public void RecalculateNormals() { }
        public void Clear() { m_Vertices = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; uv2 = new Vector2[0]; normals = new Vector3[0]; colors = new Color[0]; }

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
        public bool isVisible { get { return m_Enabled && gameObject.activeInHierarchy; } }

        public Bounds bounds
        {
            get
            {
                var mf = GetComponent<MeshFilter>();
                Vector3 size = mf != null && mf.sharedMesh != null ? mf.sharedMesh.bounds.size : Vector3.zero;
                Vector3 center = mf != null && mf.sharedMesh != null ? mf.sharedMesh.bounds.center : Vector3.zero;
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

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
    }

    public class LineRenderer : Renderer
    {
        public int positionCount { get; set; }
        public void SetPosition(int index, Vector3 position) { }
    }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public bool emitting { get; set; } = true;
        public void Clear() { }
    }

    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
        public int fontSize { get; set; }
        public float characterSize { get; set; } = 1f;
        public TextAnchor anchor { get; set; }
        public Font font { get; set; }
    }
}
