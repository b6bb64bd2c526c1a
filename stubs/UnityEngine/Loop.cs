// Stand-in for Unity's engine: the player loop (object registry, activation, destruction, frames)
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Loop
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, float>> s_PendingDestroy = new List<KeyValuePair<Object, float>>();
        static double s_FixedAccumulator;

        internal static void Register(GameObject go) { Objects.Add(go); }

        internal static void ComponentAdded(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb == null) return;
            Behaviours.Add(mb);
            if (c.m_GameObject.activeInHierarchy) Wake(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Messages.Send(mb, "Awake", null);
            }
            if (mb.m_Enabled && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy) Messages.Send(mb, "OnEnable", null);
        }

        internal static void ActivationChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now == wasActive) return;
            if (now)
            {
                foreach (var g in go.Walk(false))
                    foreach (var c in g.m_Components.ToArray())
                    {
                        var mb = c as MonoBehaviour;
                        if (mb != null && !mb.m_Destroyed && g.activeInHierarchy) Wake(mb);
                    }
            }
            else
            {
                foreach (var g in ActiveSubtree(go))
                {
                    foreach (var c in g.m_Components.ToArray())
                    {
                        var mb = c as MonoBehaviour;
                        if (mb != null && !mb.m_Destroyed && mb.m_Awoken && mb.m_Enabled) Messages.Send(mb, "OnDisable", null);
                    }
                    Coroutines.StopOwnedBy(g);
                }
            }
        }

        static IEnumerable<GameObject> ActiveSubtree(GameObject go)
        {
            yield return go;
            foreach (var t in go.m_Transform.m_Children.ToArray())
                if (t.m_GameObject.m_ActiveSelf)
                    foreach (var g in ActiveSubtree(t.m_GameObject)) yield return g;
        }

        internal static void EnabledChanged(Behaviour b)
        {
            var mb = b as MonoBehaviour;
            if (mb == null || mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy || !mb.m_Awoken) return;
            Messages.Send(mb, mb.m_Enabled ? "OnEnable" : "OnDisable", null);
        }

        internal static IEnumerable<Object> FindAll(Type type)
        {
            foreach (var go in Objects.ToArray())
            {
                if (go.m_Destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (var c in go.m_Components.ToArray())
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            s_PendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            var go = obj as GameObject;
            if (go != null)
            {
                if (go.activeInHierarchy)
                {
                    go.m_ActiveSelf = false;
                    ActivationChanged(go, true);
                    go.m_ActiveSelf = true;
                }
                var all = new List<GameObject>(go.Walk(true));
                foreach (var g in all)
                    foreach (var c in g.m_Components.ToArray())
                    {
                        var mb = c as MonoBehaviour;
                        if (mb != null && mb.m_Awoken && !mb.m_Destroyed) Messages.Send(mb, "OnDestroy", null);
                    }
                var parent = go.m_Transform.m_Parent;
                if (parent != null) parent.m_Children.Remove(go.m_Transform);
                go.m_Transform.m_Parent = null;
                foreach (var g in all) Forget(g);
                return;
            }
            var comp = obj as Component;
            if (comp != null)
            {
                if (comp is Transform) { Debug.LogError("Can't destroy Transform component of '" + comp.name + "'."); return; }
                var mb = comp as MonoBehaviour;
                if (mb != null && mb.m_Awoken)
                {
                    if (mb.m_Enabled && mb.m_GameObject.activeInHierarchy) Messages.Send(mb, "OnDisable", null);
                    Messages.Send(mb, "OnDestroy", null);
                }
                ForgetComponent(comp);
                comp.m_GameObject.m_Components.Remove(comp);
                return;
            }
            obj.m_Destroyed = true;
        }

        static void Forget(GameObject g)
        {
            foreach (var c in g.m_Components) ForgetComponent(c);
            g.m_Destroyed = true;
            Objects.Remove(g);
        }

        static void ForgetComponent(Component c)
        {
            c.m_Destroyed = true;
            var mb = c as MonoBehaviour;
            if (mb == null) return;
            Behaviours.Remove(mb);
            Coroutines.Stop(mb, x => true);
            Invokes.Cancel(mb, null);
        }

        static void ProcessDestroys(bool all)
        {
            foreach (var p in s_PendingDestroy.ToArray())
            {
                if (!all && p.Value > Time.time) continue;
                s_PendingDestroy.Remove(p);
                if (p.Key) DestroyNow(p.Key);
            }
        }

        static void StartPass()
        {
            foreach (var mb in Behaviours.ToArray())
            {
                if (mb.m_Started || !mb.m_Awoken || !mb.isActiveAndEnabled) continue;
                mb.m_Started = true;
                var r = Messages.Send(mb, "Start", null) as System.Collections.IEnumerator;
                if (r != null && mb.isActiveAndEnabled) mb.StartCoroutine(r);
            }
        }

        // A behaviour switched on during a pass gets its first call in the next one.
        static void Call(string message)
        {
            // Behaviours get their calls in the order they were added, whereas Unity's order
            // across scripts follows the Script Execution Order settings and is otherwise not
            // guaranteed.
            foreach (var mb in Behaviours.FindAll(b => b.m_Started && b.isActiveAndEnabled))
                if (mb.isActiveAndEnabled && Messages.Has(mb, message)) Messages.Send(mb, message, null);
        }

        internal static void SendToAll(string message, object arg)
        {
            foreach (var mb in Behaviours.ToArray())
                if (mb.isActiveAndEnabled && Messages.Has(mb, message)) Messages.Send(mb, message, arg == null ? null : new[] { arg });
        }

        internal static void Frame()
        {
            double dt = Time.FrameTime, scaled = dt * Time.s_TimeScale;
            Time.s_FrameCount++;
            Time.s_UnscaledDeltaTime = (float)dt;
            Time.s_UnscaledTime += dt;
            // Real time moves forward by the same fixed frame step as the game clock, unlike
            // Unity's realtimeSinceStartup, which follows the wall clock.
            Time.s_Realtime += dt;
            Time.s_DeltaTime = (float)scaled;
            Time.s_Time += scaled;
            Input.BeginFrame();

            StartPass();
            s_FixedAccumulator += scaled;
            while (Time.s_TimeScale > 0f && s_FixedAccumulator + 1e-7 >= Time.s_FixedDeltaTime)
            {
                s_FixedAccumulator -= Time.s_FixedDeltaTime;
                Time.s_FixedTime += Time.s_FixedDeltaTime;
                Time.s_InFixed = true;
                Call("FixedUpdate");
                Physics.Step(Time.s_FixedDeltaTime);
                Coroutines.Run(Coroutines.Phase.Fixed);
                Time.s_InFixed = false;
            }
            StartPass();
            Call("Update");
            Invokes.Run();
            Coroutines.Run(Coroutines.Phase.Update);
            Call("LateUpdate");
            ProcessDestroys(false);
            Input.EndFrame();
        }

        internal static void Reset()
        {
            foreach (var go in Objects.ToArray())
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null) DestroyNow(go);
            foreach (var go in Objects.ToArray()) Forget(go);
            Objects.Clear();
            Behaviours.Clear();
            Coroutines.All.Clear();
            Invokes.Clear();
            s_PendingDestroy.Clear();
            s_FixedAccumulator = 0;
        }
    }
}
