// Stand-in for Unity's engine: message calls by reflection (Awake, Update, OnTriggerEnter...)
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_Cache = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        internal static MethodInfo Find(Type type, string name)
        {
            Dictionary<string, MethodInfo> byName;
            if (!s_Cache.TryGetValue(type, out byName)) s_Cache[type] = byName = new Dictionary<string, MethodInfo>();
            MethodInfo m;
            if (byName.TryGetValue(name, out m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
            {
                foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && !mi.IsGenericMethodDefinition) { m = mi; break; }
                if (m != null) break;
            }
            byName[name] = m;
            return m;
        }

        internal static bool Has(Object target, string name) { return Find(target.GetType(), name) != null; }

        internal static object Send(Object target, string name, object[] args)
        {
            var m = Find(target.GetType(), name);
            if (m == null) return null;
            var ps = m.GetParameters();
            if (ps.Length != (args == null ? 0 : args.Length))
            {
                if (ps.Length == 0) args = null;
                else
                {
                    var full = new object[ps.Length];
                    for (int i = 0; i < full.Length; i++)
                        full[i] = args != null && i < args.Length ? args[i] : ps[i].HasDefaultValue ? ps[i].DefaultValue : null;
                    args = full;
                }
            }
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Report(e.InnerException); }
            return null;
        }

        internal static void SendOrNull(Object target, string name) { Send(target, name, null); }

        internal static void Report(Exception e) { Debug.LogException(e); }
    }
}
