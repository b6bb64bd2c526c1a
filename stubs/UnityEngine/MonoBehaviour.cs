// Stand-in for Unity's engine: MonoBehaviour, ScriptableObject, coroutines and yield instructions
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool m_Awoken;
        [NonSerialized] internal bool m_Started;

        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine) { return Coroutines.Start(this, routine, null, null); }
        public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var routine = Messages.Send(this, methodName, value == null ? null : new[] { value }) as IEnumerator;
            return routine == null ? null : Coroutines.Start(this, routine, methodName, null);
        }

        public void StopCoroutine(IEnumerator routine) { Coroutines.Stop(this, c => c.routine == routine); }
        public void StopCoroutine(Coroutine routine) { Coroutines.Stop(this, c => c == routine); }
        public void StopCoroutine(string methodName) { Coroutines.Stop(this, c => c.methodName == methodName); }
        public void StopAllCoroutines() { Coroutines.Stop(this, c => true); }

        public void Invoke(string methodName, float time) { Invokes.Add(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Invokes.Add(this, methodName, time, repeatRate); }
        public void CancelInvoke() { Invokes.Cancel(this, null); }
        public void CancelInvoke(string methodName) { Invokes.Cancel(this, methodName); }
        public bool IsInvoking() { return Invokes.Any(this, null); }
        public bool IsInvoking(string methodName) { return Invokes.Any(this, methodName); }
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            Messages.SendOrNull(so, "Awake");
            Messages.SendOrNull(so, "OnEnable");
            return so;
        }

        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

        internal override Object CloneAsset()
        {
            var so = (ScriptableObject)Activator.CreateInstance(GetType(), true);
            Cloner.CopyInto(this, so);
            Messages.SendOrNull(so, "Awake");
            Messages.SendOrNull(so, "OnEnable");
            return so;
        }
        public static ScriptableObject CreateInstance(string className)
        {
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
                foreach (var t in a.GetTypes())
                    if (t.Name == className && typeof(ScriptableObject).IsAssignableFrom(t)) return CreateInstance(t);
            return null;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal Coroutine nestedIn;
        internal object wait;
        internal float resumeAt;
        internal int stepFrame;
        internal bool done;
        internal readonly List<Coroutine> waiters = new List<Coroutine>();
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float m_WaitUntil = -1f;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }

        public override bool keepWaiting
        {
            get
            {
                if (m_WaitUntil < 0f) m_WaitUntil = Time.realtimeSinceStartup + waitTime;
                bool wait = Time.realtimeSinceStartup < m_WaitUntil;
                if (!wait) m_WaitUntil = -1f;
                return wait;
            }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get { return true; } }
        public float progress { get { return 1f; } }
    }

    internal static class Coroutines
    {
        internal static readonly List<Coroutine> All = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName, Coroutine nestedIn)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, methodName = methodName, nestedIn = nestedIn };
            All.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                bool more;
                try { more = c.routine.MoveNext(); }
                catch (Exception e) { Messages.Report(e); more = false; }
                if (c.done) return;
                if (!more) { Finish(c); return; }
                var y = c.routine.Current;
                c.stepFrame = Time.frameCount;
                c.wait = y;
                if (y is IEnumerator)
                {
                    var child = Start(c.owner, (IEnumerator)y, null, c);
                    if (child == null || child.done) continue;
                    c.wait = child;
                    child.waiters.Add(c);
                    return;
                }
                var co = y as Coroutine;
                if (co != null)
                {
                    if (co.done) continue;
                    co.waiters.Add(c);
                    return;
                }
                var ws = y as WaitForSeconds;
                if (ws != null) c.resumeAt = Time.time + ws.m_Seconds;
                return;
            }
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            All.Remove(c);
            foreach (var w in c.waiters.ToArray())
                if (!w.done && w.wait == c) { w.wait = null; Step(w); }
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (var c in All.ToArray())
                if (c.owner == (object)owner && !c.done && match(c)) Kill(c);
        }

        static void Kill(Coroutine c)
        {
            c.done = true;
            All.Remove(c);
            foreach (var n in All.ToArray())
                if (n.nestedIn == c && !n.done) Kill(n);
        }

        internal static void StopOwnedBy(GameObject go)
        {
            foreach (var c in All.ToArray())
                if (c.owner.m_GameObject == go) Kill(c);
        }

        internal enum Phase { Update, Fixed, EndOfFrame }

        internal static void Run(Phase phase)
        {
            foreach (var c in All.ToArray())
            {
                if (c.done) continue;
                if (c.owner.m_Destroyed) { Kill(c); continue; }
                object w = c.wait;
                if (w is Coroutine) continue;
                bool go;
                if (w is WaitForFixedUpdate) go = phase == Phase.Fixed;
                else if (w is WaitForEndOfFrame) go = phase == Phase.EndOfFrame;
                else if (phase != Phase.Update) go = false;
                else if (w is WaitForSeconds) go = Time.time >= c.resumeAt;
                else go = c.stepFrame != Time.frameCount;
                if (go) Step(c);
            }
        }
    }

    internal static class Invokes
    {
        class Entry
        {
            public MonoBehaviour owner;
            public string method;
            public float time;
            public float rate;
        }

        static readonly List<Entry> s_Entries = new List<Entry>();

        internal static void Clear() { s_Entries.Clear(); }

        internal static void Add(MonoBehaviour owner, string method, float time, float rate)
        {
            s_Entries.Add(new Entry { owner = owner, method = method, time = Time.time + time, rate = rate });
        }

        internal static void Cancel(MonoBehaviour owner, string method)
        {
            s_Entries.RemoveAll(e => e.owner == (object)owner && (method == null || e.method == method));
        }

        internal static bool Any(MonoBehaviour owner, string method)
        {
            return s_Entries.Exists(e => e.owner == (object)owner && (method == null || e.method == method));
        }

        internal static void Run()
        {
            foreach (var e in s_Entries.ToArray())
            {
                if (!s_Entries.Contains(e)) continue;
                if (e.owner.m_Destroyed) { s_Entries.Remove(e); continue; }
                if (Time.time < e.time) continue;
                if (e.rate >= 0f) e.time += Mathf.Max(e.rate, 0.0001f);
                else s_Entries.Remove(e);
                Messages.Send(e.owner, e.method, null);
            }
        }
    }
}
