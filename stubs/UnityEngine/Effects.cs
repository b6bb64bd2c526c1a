// Stand-in for Unity's engine: ParticleSystem, Animator, AudioSource, Light (values only)
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }

    public sealed class ParticleSystem : Component
    {
        [SerializeField] internal bool m_PlayOnAwake = true;
        [SerializeField] internal bool m_Loop = true;
        [SerializeField] internal float m_Duration = 5f;
        [SerializeField] internal MinMaxCurve m_StartLifetime = 5f, m_StartSpeed = 5f, m_StartSize = 1f, m_RateOverTime = 10f;
        [SerializeField] internal MinMaxGradient m_StartColor = Color.white;
        [SerializeField] internal int m_MaxParticles = 1000;
        [SerializeField] internal bool m_EmissionEnabled = true;
        bool m_Playing, m_Paused;
        int m_Count;

        public struct MinMaxCurve
        {
            public float constant { get; set; }
            public float constantMin { get; set; }
            public float constantMax { get; set; }
            public MinMaxCurve(float constant) : this() { this.constant = constant; constantMin = constantMax = constant; }
            public MinMaxCurve(float min, float max) : this() { constant = constantMax = max; constantMin = min; }
            public float Evaluate(float time) { return constant; }
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        public struct MinMaxGradient
        {
            public Color color { get; set; }
            public Color colorMin { get; set; }
            public Color colorMax { get; set; }
            public MinMaxGradient(Color color) : this() { this.color = colorMin = colorMax = color; }
            public MinMaxGradient(Color min, Color max) : this() { colorMin = min; color = colorMax = max; }
            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }

        public struct MainModule
        {
            readonly ParticleSystem s;
            internal MainModule(ParticleSystem s) { this.s = s; }
            public float duration { get { return s.m_Duration; } set { s.m_Duration = value; } }
            public bool loop { get { return s.m_Loop; } set { s.m_Loop = value; } }
            public bool playOnAwake { get { return s.m_PlayOnAwake; } set { s.m_PlayOnAwake = value; } }
            public MinMaxCurve startLifetime { get { return s.m_StartLifetime; } set { s.m_StartLifetime = value; } }
            public MinMaxCurve startSpeed { get { return s.m_StartSpeed; } set { s.m_StartSpeed = value; } }
            public MinMaxCurve startSize { get { return s.m_StartSize; } set { s.m_StartSize = value; } }
            public MinMaxGradient startColor { get { return s.m_StartColor; } set { s.m_StartColor = value; } }
            public int maxParticles { get { return s.m_MaxParticles; } set { s.m_MaxParticles = value; } }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem s;
            internal EmissionModule(ParticleSystem s) { this.s = s; }
            public bool enabled { get { return s.m_EmissionEnabled; } set { s.m_EmissionEnabled = value; } }
            public MinMaxCurve rateOverTime { get { return s.m_RateOverTime; } set { s.m_RateOverTime = value; } }
        }

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }
        public bool isPlaying { get { return m_Playing && !m_Paused; } }
        public bool isPaused { get { return m_Paused; } }
        public bool isStopped { get { return !m_Playing; } }
        public bool isEmitting { get { return m_Playing && !m_Paused && m_EmissionEnabled; } }
        public int particleCount { get { return m_Count; } }

        IEnumerable<ParticleSystem> Systems(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }; }

        public void Play() { Play(true); }
        public void Play(bool withChildren) { foreach (var p in Systems(withChildren)) { p.m_Playing = true; p.m_Paused = false; } }
        public void Stop() { Stop(true, ParticleSystemStopBehavior.StopEmitting); }
        public void Stop(bool withChildren) { Stop(withChildren, ParticleSystemStopBehavior.StopEmitting); }
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (var p in Systems(withChildren)) { p.m_Playing = p.m_Paused = false; if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) p.m_Count = 0; }
        }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren) { foreach (var p in Systems(withChildren)) p.m_Paused = true; }
        public void Clear() { Clear(true); }
        public void Clear(bool withChildren) { foreach (var p in Systems(withChildren)) p.m_Count = 0; }
        public void Emit(int count) { m_Count = Mathf.Min(m_Count + count, m_MaxParticles); }
        public bool IsAlive() { return IsAlive(true); }
        public bool IsAlive(bool withChildren) { foreach (var p in Systems(withChildren)) if (p.m_Playing || p.m_Count > 0) return true; return false; }
    }

    public class ParticleSystemRenderer : Renderer { }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> m_Params = new Dictionary<string, object>();
        readonly HashSet<string> m_Triggers = new HashSet<string>();

        public float speed { get; set; } = 1f;
        public string currentState { get; private set; }

        T Get<T>(string name) { object v; return m_Params.TryGetValue(name, out v) && v is T ? (T)v : default(T); }

        public void SetBool(string name, bool value) { m_Params[name] = value; }
        public bool GetBool(string name) { return Get<bool>(name); }
        public void SetFloat(string name, float value) { m_Params[name] = value; }
        public float GetFloat(string name) { return Get<float>(name); }
        public void SetInteger(string name, int value) { m_Params[name] = value; }
        public int GetInteger(string name) { return Get<int>(name); }
        public void SetTrigger(string name) { m_Triggers.Add(name); }
        public void ResetTrigger(string name) { m_Triggers.Remove(name); }
        public void Play(string stateName) { currentState = stateName; }
        public void Play(string stateName, int layer) { currentState = stateName; }
        public static int StringToHash(string name) { return Shader.PropertyToID(name); }
    }

    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        bool m_Playing;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool isPlaying { get { return m_Playing; } }
        public void Play() { m_Playing = true; }
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
        public void Stop() { m_Playing = false; }
        public void Pause() { m_Playing = false; }
        public void UnPause() { m_Playing = true; }
    }

    public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }

    public sealed class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
        public float spotAngle { get; set; } = 30f;
    }
}
