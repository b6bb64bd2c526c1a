// Stand-in for Unity's engine: Object (identity, destruction, Instantiate, Find)
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags
    {
        None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8,
        DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61
    }

    public class Object
    {
        static int s_NextId;
        int m_InstanceID = ++s_NextId;
        string m_Name;
        internal bool m_Destroyed;

        public HideFlags hideFlags { get; set; }

        public string name
        {
            get { var c = this as Component; return c != null && c.m_GameObject != null ? c.m_GameObject.name : m_Name ?? ""; }
            set { var c = this as Component; if (c != null && c.m_GameObject != null) c.m_GameObject.name = value; else m_Name = value; }
        }

        public int GetInstanceID() { return m_InstanceID; }

        internal virtual Object CloneAsset()
        {
            var o = (Object)MemberwiseClone();
            o.m_InstanceID = ++s_NextId;
            return o;
        }

        static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.m_Destroyed; }

        public static bool operator ==(Object x, Object y)
        {
            bool ax = Alive(x), ay = Alive(y);
            if (!ax || !ay) return ax == ay;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }
        public static implicit operator bool(Object exists) { return Alive(exists); }

        public override bool Equals(object other) { return (other == null || other is Object) && this == other as Object; }

        public override int GetHashCode() { return m_InstanceID; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { if (Alive(obj)) Loop.ScheduleDestroy(obj, t); }
        /// <summary>
        /// Empty in this stub, so nothing is kept across a scene change; in Unity the target
        /// survives when a new scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static Object Instantiate(Object original) { return Cloner.Clone(original, null, false, null, null); }
        public static Object Instantiate(Object original, Transform parent) { return Cloner.Clone(original, parent, false, null, null); }
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return Cloner.Clone(original, parent, instantiateInWorldSpace, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, null, true, position, rotation); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Instantiate((Object)original, parent, worldPositionStays); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (var o in Loop.FindAll(typeof(T))) list.Add((T)o);
            return list.ToArray();
        }
        public static Object FindObjectOfType(Type type)
        {
            foreach (var o in Loop.FindAll(type)) return o;
            return null;
        }
    }
}
