// Stand-in for Unity's engine: ParticleSystem, Animator (values only)
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() { foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) p.isPlaying = true; }
    }

    public class ParticleSystemRenderer : Renderer { }

    public class Animator : Behaviour
    {
        /// <summary>
        /// Only stores parameters: no controller runs, so triggers are never consumed, unlike in
        /// Unity.
        /// </summary>
        readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        readonly HashSet<string> m_Triggers = new HashSet<string>();

        public void SetBool(string name, bool value) { m_Bools[name] = value; }
        public bool GetBool(string name) { bool v; return m_Bools.TryGetValue(name, out v) && v; }
        public void SetTrigger(string name) { m_Triggers.Add(name); }
        public void ResetTrigger(string name) { m_Triggers.Remove(name); }
    }
}
