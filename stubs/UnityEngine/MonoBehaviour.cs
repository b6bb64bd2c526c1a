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

        public Coroutine StartCoroutine(IEnumerator routine) { return Coroutines.Start(this, routine, null, null); }
        public Coroutine StartCoroutine(string methodName)
        {
            // A name that matches no method gives null here without any message, unlike Unity,
            // which logs an error that the coroutine couldn't be started.
            var routine = Messages.Send(this, methodName, null) as IEnumerator;
            return routine == null ? null : Coroutines.Start(this, routine, methodName, null);
        }

        public void StopCoroutine(string methodName) { Coroutines.Stop(this, c => c.methodName == methodName); }
        public void StopAllCoroutines() { Coroutines.Stop(this, c => true); }

        /// <summary>
        /// A method name that matches nothing is skipped silently when the invoke fires, unlike
        /// Unity, which logs an error that the invoked method couldn't be called.
        /// </summary>
        public void Invoke(string methodName, float time) { Invokes.Add(this, methodName, time); }
        public void CancelInvoke(string methodName) { Invokes.Cancel(this, methodName); }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            var so = (T)Activator.CreateInstance(typeof(T), true);
            so.name = "";
            return (T)Wake(so);
        }

        internal override Object CloneAsset()
        {
            var so = (ScriptableObject)Activator.CreateInstance(GetType(), true);
            Cloner.CopyInto(this, so);
            return Wake(so);
        }

        static ScriptableObject Wake(ScriptableObject so)
        {
            Messages.SendOrNull(so, "Awake");
            Messages.SendOrNull(so, "OnEnable");
            return so;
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

    public sealed class WaitForFixedUpdate : YieldInstruction { }
    /// <summary>
    /// This stub's AsyncOperation holds no completion state, so a coroutine that yields it resumes
    /// on a later frame's Update, like a null yield, whereas Unity waits until the operation
    /// finishes.
    /// </summary>
    public class AsyncOperation : YieldInstruction { }

    internal static class Coroutines
    {
        internal static readonly List<Coroutine> All = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName, Coroutine nestedIn)
        {
            // A null routine returns null in this stub, unlike Unity's StartCoroutine, which
            // throws a NullReferenceException.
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
                if (ws != null) c.resumeAt = (float)Time.s_Time + ws.m_Seconds;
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

        internal enum Phase { Update, Fixed }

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
        }

        static readonly List<Entry> s_Entries = new List<Entry>();

        internal static void Clear() { s_Entries.Clear(); }

        internal static void Add(MonoBehaviour owner, string method, float time)
        {
            s_Entries.Add(new Entry { owner = owner, method = method, time = (float)Time.s_Time + time });
        }

        internal static void Cancel(MonoBehaviour owner, string method)
        {
            s_Entries.RemoveAll(e => e.owner == (object)owner && (method == null || e.method == method));
        }

        internal static void Run()
        {
            foreach (var e in s_Entries.ToArray())
            {
                if (!s_Entries.Contains(e)) continue;
                if (e.owner.m_Destroyed) { s_Entries.Remove(e); continue; }
                if (Time.time < e.time) continue;
                s_Entries.Remove(e);
                Messages.Send(e.owner, e.method, null);
            }
        }
    }
}
