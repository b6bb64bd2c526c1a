// Stand-in for Unity's engine: Physics (gravity, stepping rigidbodies, triggers, queries against box colliders)
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

    public class Physics
    {
        public const int IgnoreRaycastLayer = 4;
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;
        internal static readonly Vector3 DefaultGravity = new Vector3(0f, -9.81f, 0f);

        public static Vector3 gravity { get; set; } = DefaultGravity;
        public static bool queriesHitTriggers { get; set; } = true;
        public static bool autoSimulation { get; set; } = true;

        static readonly HashSet<long> s_Overlaps = new HashSet<long>();
        static readonly Dictionary<long, KeyValuePair<Collider, Collider>> s_Pairs = new Dictionary<long, KeyValuePair<Collider, Collider>>();

        public static void IgnoreCollision(Collider collider1, Collider collider2) { }
        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore) { }
        public static void IgnoreLayerCollision(int layer1, int layer2) { }
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore) { }

        public static void Simulate(float step) { Step(step); }

        internal static void Reset()
        {
            gravity = DefaultGravity;
            queriesHitTriggers = true;
            s_Overlaps.Clear();
            s_Pairs.Clear();
        }

        static List<T> Live<T>() where T : Component
        {
            var l = new List<T>();
            foreach (var o in Loop.FindAll(typeof(T))) l.Add((T)o);
            return l;
        }

        internal static void Step(float dt)
        {
            foreach (var rb in Live<Rigidbody>())
                if (!rb.m_Destroyed) rb.Step(dt);
            Triggers();
        }

        static void Triggers()
        {
            var cols = Live<Collider>().FindAll(c => c.Live);
            var now = new HashSet<long>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    if (!a.isTrigger && !b.isTrigger) continue;
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if (ra == null && rb == null || ra == rb) continue;
                    if (!a.bounds.Intersects(b.bounds)) continue;
                    long key = PairKey(a, b);
                    now.Add(key);
                    if (s_Overlaps.Contains(key)) continue;
                    s_Pairs[key] = new KeyValuePair<Collider, Collider>(a, b);
                    Send(a, b, "OnTriggerEnter");
                }
            foreach (var key in s_Overlaps)
            {
                if (now.Contains(key)) continue;
                var p = s_Pairs[key];
                s_Pairs.Remove(key);
                if (p.Key && p.Value) Send(p.Key, p.Value, "OnTriggerExit");
            }
            s_Overlaps.Clear();
            s_Overlaps.UnionWith(now);
        }

        static long PairKey(Collider a, Collider b)
        {
            long x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? (x << 32) | (uint)y : (y << 32) | (uint)x;
        }

        static void Send(Collider a, Collider b, string message)
        {
            SendTo(a, b, message);
            SendTo(b, a, message);
        }

        static void SendTo(Collider self, Collider other, string message)
        {
            var targets = new List<GameObject> { self.gameObject };
            var rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject) targets.Add(rb.gameObject);
            foreach (var go in targets)
                foreach (var c in go.m_Components.ToArray())
                {
                    var mb = c as MonoBehaviour;
                    if (mb != null && !mb.m_Destroyed && Messages.Has(mb, message)) Messages.Send(mb, message, new object[] { other });
                }
        }

        static bool Accept(Collider c, int layerMask, QueryTriggerInteraction q)
        {
            if (!c.Live || (layerMask & (1 << c.gameObject.layer)) == 0) return false;
            if (!c.isTrigger) return true;
            return q == QueryTriggerInteraction.Collide || q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers;
        }

        static List<RaycastHit> Cast(Ray ray, float maxDistance, int layerMask, QueryTriggerInteraction q)
        {
            var hits = new List<RaycastHit>();
            foreach (var c in Live<Collider>())
            {
                RaycastHit h;
                if (Accept(c, layerMask, q) && c.Cast(ray, maxDistance, out h)) hits.Add(h);
            }
            hits.Sort((x, y) => x.distance.CompareTo(y.distance));
            return hits;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(new Ray(origin, direction), maxDistance, layerMask, queryTriggerInteraction).Count > 0;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(ray, maxDistance, layerMask, queryTriggerInteraction).Count > 0;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var hits = Cast(ray, maxDistance, layerMask, queryTriggerInteraction);
            hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
            return hits.Count > 0;
        }

        public static int RaycastNonAlloc(Ray ray, RaycastHit[] results, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var hits = Cast(ray, maxDistance, layerMask, queryTriggerInteraction);
            int n = Math.Min(hits.Count, results.Length);
            for (int i = 0; i < n; i++) results[i] = hits[i];
            return n;
        }

        public static int RaycastNonAlloc(Vector3 origin, Vector3 direction, RaycastHit[] results, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return RaycastNonAlloc(new Ray(origin, direction), results, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            RaycastHit h;
            return Linecast(start, end, out h, layerMask, queryTriggerInteraction);
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(new Ray(start, end - start), out hitInfo, (end - start).magnitude, layerMask, queryTriggerInteraction);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var l = new List<Collider>();
            foreach (var c in Live<Collider>())
                if (Accept(c, layerMask, queryTriggerInteraction) && c.bounds.SqrDistance(position) <= radius * radius) l.Add(c);
            return l.ToArray();
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return OverlapSphere(position, radius, layerMask, queryTriggerInteraction).Length > 0;
        }
    }
}
