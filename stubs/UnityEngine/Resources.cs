// Stand-in for Unity's engine: Resources, TextAsset
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        byte[] m_Bytes;

        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }

        public string text
        {
            get
            {
                int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
            }
        }

        public byte[] bytes { get { return m_Bytes; } }
        public override string ToString() { return text; }
    }

    public sealed class Resources
    {
        static readonly string[] s_Extensions = { ".txt", ".xml", ".json", ".bytes", ".csv", ".html", ".htm", ".yaml", ".fnt" };
        internal static readonly List<KeyValuePair<string, Object>> s_Registered = new List<KeyValuePair<string, Object>>();

        static string Norm(string path) { return path.Replace('\\', '/').Trim('/'); }

        internal static void Register(string path, Object asset) { s_Registered.Add(new KeyValuePair<string, Object>(Norm(path), asset)); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            path = Norm(path);
            foreach (var p in s_Registered)
                if (p.Key == path && p.Value && systemTypeInstance.IsInstanceOfType(p.Value)) return p.Value;
            if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            foreach (var ext in s_Extensions)
                if (File.Exists(file + ext))
                    return new TextAsset(File.ReadAllBytes(file + ext)) { name = Path.GetFileName(path) };
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var l = new List<T>();
            foreach (var o in LoadAll(path, typeof(T))) l.Add((T)o);
            return l.ToArray();
        }

        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            path = Norm(path);
            var l = new List<Object>();
            foreach (var p in s_Registered)
                if ((path.Length == 0 || p.Key == path || p.Key.StartsWith(path + "/")) && p.Value && systemTypeInstance.IsInstanceOfType(p.Value)) l.Add(p.Value);
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                var dir = Path.Combine(AppContext.BaseDirectory, "Resources", path);
                if (Directory.Exists(dir))
                    foreach (var f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
                        if (Array.IndexOf(s_Extensions, Path.GetExtension(f).ToLowerInvariant()) >= 0)
                            l.Add(new TextAsset(File.ReadAllBytes(f)) { name = Path.GetFileNameWithoutExtension(f) });
            }
            return l.ToArray();
        }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            var l = new List<T>();
            foreach (var o in FindObjectsOfTypeAll(typeof(T))) l.Add((T)o);
            return l.ToArray();
        }

        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            var l = new List<Object>();
            foreach (var go in Loop.Objects.ToArray())
            {
                if (go.m_Destroyed) continue;
                if (type.IsInstanceOfType(go)) l.Add(go);
                foreach (var c in go.m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) l.Add(c);
            }
            foreach (var p in s_Registered) if (p.Value && type.IsInstanceOfType(p.Value) && !l.Contains(p.Value)) l.Add(p.Value);
            return l.ToArray();
        }

        public static void UnloadAsset(Object assetToUnload) { }
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }
}
