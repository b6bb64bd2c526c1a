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

        public override string ToString() { return text; }
    }

    public sealed class Resources
    {
        static readonly string[] s_Extensions = { ".txt", ".xml", ".json", ".bytes", ".csv", ".html", ".htm", ".yaml", ".fnt" };
        internal static readonly List<KeyValuePair<string, Object>> s_Registered = new List<KeyValuePair<string, Object>>();

        static string Norm(string path) { return path.Replace('\\', '/').Trim('/'); }

        internal static void Register(string path, Object asset) { s_Registered.Add(new KeyValuePair<string, Object>(Norm(path), asset)); }

        public static T Load<T>(string path) where T : Object
        {
            path = Norm(path);
            foreach (var p in s_Registered)
                if (p.Key == path && p.Value && p.Value is T) return (T)p.Value;
            // Unregistered paths resolve only to text files loaded as TextAsset; Unity also loads
            // prefabs, textures and other asset types from Resources folders, which give null in
            // this stub.
            if (!typeof(T).IsAssignableFrom(typeof(TextAsset))) return null;
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            foreach (var ext in s_Extensions)
                if (File.Exists(file + ext))
                    return (T)(Object)new TextAsset(File.ReadAllBytes(file + ext)) { name = Path.GetFileName(path) };
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            path = Norm(path);
            var l = new List<T>();
            foreach (var p in s_Registered)
                if ((path.Length == 0 || p.Key == path || p.Key.StartsWith(path + "/")) && p.Value && p.Value is T) l.Add((T)p.Value);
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

        /// <summary>
        /// Returns an operation without unloading anything, unlike Unity, which frees assets no
        /// longer referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }
}
