// Stand-in for Unity's engine: Instantiate (clone a hierarchy, copy serialized fields, remap references)
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var comp = original as Component;
            var srcGo = comp != null ? comp.gameObject : original as GameObject;
            if (srcGo == null)
            {
                var asset = original.CloneAsset();
                asset.name = original.name + "(Clone)";
                return asset;
            }

            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var gos = new List<GameObject>(srcGo.Walk(true));
            foreach (var g in gos)
            {
                var ng = new GameObject(g.name, g.m_Transform is RectTransform, true);
                ng.m_ActiveSelf = g.m_ActiveSelf;
                ng.layer = g.layer;
                ng.tag = g.tag;
                ng.m_Transform.CopyFrom(g.m_Transform);
                map[g] = ng;
                map[g.m_Transform] = ng.m_Transform;
                foreach (var c in g.m_Components)
                {
                    if (c is Transform || c.m_Destroyed) continue;
                    var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                    nc.m_GameObject = ng;
                    if (c is Behaviour) ((Behaviour)nc).m_Enabled = ((Behaviour)c).m_Enabled;
                    ng.m_Components.Add(nc);
                    map[c] = nc;
                }
            }
            var root = (GameObject)map[srcGo];
            root.name = srcGo.name + "(Clone)";
            foreach (var g in gos)
                if (g != srcGo) ((GameObject)map[g]).m_Transform.AttachRaw(((GameObject)map[g.m_Transform.m_Parent.m_GameObject]).m_Transform);
            foreach (var pair in map)
            {
                var c = pair.Key as Component;
                if (c != null && !(c is Transform)) CopyFields(c, pair.Value, map);
            }

            var rt = root.m_Transform;
            if (position.HasValue)
            {
                rt.AttachRaw(parent);
                rt.position = position.Value;
                rt.rotation = rotation.Value;
            }
            else if (parent != null && !worldSpace)
            {
                rt.AttachRaw(parent);
            }
            else
            {
                Vector3 p = srcGo.m_Transform.position, s = srcGo.m_Transform.lossyScale;
                Quaternion r = srcGo.m_Transform.rotation;
                rt.AttachRaw(parent);
                rt.position = p;
                rt.rotation = r;
                if (parent == null) rt.m_LocalScale = s;
            }

            foreach (var g in gos)
            {
                var ng = (GameObject)map[g];
                Loop.Register(ng);
                foreach (var c in ng.m_Components)
                {
                    var mb = c as MonoBehaviour;
                    if (mb != null) Loop.Behaviours.Add(mb);
                }
            }
            if (root.activeInHierarchy) Loop.ActivationChanged(root, false);
            return comp != null ? map[comp] : root;
        }

        static FieldInfo[] Fields(Type type)
        {
            FieldInfo[] result;
            if (s_Fields.TryGetValue(type, out result)) return result;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                bool engine = t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsDefined(typeof(CompilerGeneratedAttribute), false) && !engine) continue;
                    // As in Unity, a renderer's clone gets a material of its own on first use.
                    if (t == typeof(Renderer) && f.Name == "m_Instanced") continue;
                    if (engine || (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly) list.Add(f);
                }
            }
            result = list.ToArray();
            s_Fields[type] = result;
            return result;
        }

        internal static void CopyInto(Object src, Object dst) { CopyFields(src, dst, new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance)); }

        /// <summary>
        /// Fields are copied by reflection, not through Unity's serializer, so which fields and
        /// values carry over follows the checks in Fields and CopyValue rather than Unity's
        /// serialization rules.
        /// </summary>
        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            foreach (var f in Fields(src.GetType()))
            {
                object v = f.GetValue(src);
                bool ok;
                object copy = CopyValue(v, map, out ok);
                if (ok) f.SetValue(dst, copy);
            }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, out bool ok)
        {
            ok = true;
            if (v == null) return null;
            var o = v as Object;
            if (o != null)
            {
                Object m;
                return map.TryGetValue(o, out m) ? m : o;
            }
            var type = v.GetType();
            if (type.IsPrimitive || type.IsEnum || v is string || v is decimal) return v;
            if (type.IsArray)
            {
                var a = (Array)v;
                var na = Array.CreateInstance(type.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, out ok), i);
                ok = true;
                return na;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var l = (IList)v;
                var nl = (IList)Activator.CreateInstance(type);
                foreach (var e in l) nl.Add(CopyValue(e, map, out ok));
                ok = true;
                return nl;
            }
            if (type.IsGenericType || type.Namespace != null && type.Namespace.StartsWith("System") || typeof(Delegate).IsAssignableFrom(type))
            {
                ok = type.IsValueType;
                return v;
            }
            if (type.IsValueType && Fields(type).Length == 0) return v;
            if (!type.IsValueType && !type.IsDefined(typeof(SerializableAttribute), false)) { ok = false; return null; }
            object n = type.IsValueType ? v : type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
            CopyFields(v, n, map);
            return n;
        }
    }
}
