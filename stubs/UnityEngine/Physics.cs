// Stand-in for Unity's engine: Physics (gravity, stepping rigidbodies, trigger entries, queries against box colliders)
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

    public class Physics
    {
        public const int DefaultRaycastLayers = -5;
        internal static readonly Vector3 DefaultGravity = new Vector3(0f, -9.81f, 0f);

        public static Vector3 gravity { get; set; } = DefaultGravity;

        static readonly HashSet<long> s_Overlaps = new HashSet<long>();

        internal static void Reset()
        {
            gravity = DefaultGravity;
            s_Overlaps.Clear();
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
                    SendTo(a, b);
                    SendTo(b, a);
                }
            s_Overlaps.Clear();
            s_Overlaps.UnionWith(now);
        }

        static long PairKey(Collider a, Collider b)
        {
            long x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? (x << 32) | (uint)y : (y << 32) | (uint)x;
        }

        /// <summary>
        /// Only OnTriggerEnter is ever sent in this stub; Unity also sends OnTriggerStay while a
        /// pair keeps overlapping, OnTriggerExit when it stops, and collision messages between
        /// solid colliders, none of which are raised here.
        /// </summary>
        static void SendTo(Collider self, Collider other)
        {
            var targets = new List<GameObject> { self.gameObject };
            var rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject) targets.Add(rb.gameObject);
            foreach (var go in targets)
                foreach (var c in go.m_Components.ToArray())
                {
                    var mb = c as MonoBehaviour;
                    if (mb != null && !mb.m_Destroyed && Messages.Has(mb, "OnTriggerEnter")) Messages.Send(mb, "OnTriggerEnter", new object[] { other });
                }
        }

        static bool Accept(Collider c, int layerMask, QueryTriggerInteraction q)
        {
            if (!c.Live || (layerMask & (1 << c.gameObject.layer)) == 0) return false;
            if (!c.isTrigger) return true;
            return q != QueryTriggerInteraction.Ignore;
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

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var hits = Cast(ray, maxDistance, layerMask, queryTriggerInteraction);
            hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
            return hits.Count > 0;
        }

        public static int RaycastNonAlloc(Vector3 origin, Vector3 direction, RaycastHit[] results, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var hits = Cast(new Ray(origin, direction), maxDistance, layerMask, queryTriggerInteraction);
            int n = Math.Min(hits.Count, results.Length);
            for (int i = 0; i < n; i++) results[i] = hits[i];
            return n;
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(new Ray(start, end - start), out hitInfo, (end - start).magnitude, layerMask, queryTriggerInteraction);
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Live<Collider>().Exists(c => Accept(c, layerMask, queryTriggerInteraction) && c.bounds.SqrDistance(position) <= radius * radius);
        }
    }
}
