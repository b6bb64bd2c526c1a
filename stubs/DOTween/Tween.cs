// Stand-in for DOTween (DG.Tweening): tweens, eases and the hidden object that advances them each frame
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, InSine, InQuad, OutQuad, InCirc, OutCirc, OutBounce }

    public class Tween
    {
        internal object target;
        internal float duration, delay, time;
        internal int loops = 1;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onStart, onComplete;
        internal Action begin;
        internal Action<float> apply;
        internal bool started, killed;

        internal void Step(float dt)
        {
            if (killed)
                return;
            if (target is UnityEngine.Object o && o == null)
            {
                killed = true;
                return;
            }
            time += dt;
            if (time < delay)
                return;
            Start();
            float t = time - delay;
            if (loops >= 0 && t >= duration * loops)
                Complete();
            else
                apply(Evaluate(ease, t % duration / duration));
        }

        void Start()
        {
            if (started)
                return;
            started = true;
            begin();
            onStart?.Invoke();
        }

        internal void Complete()
        {
            if (killed)
                return;
            Start();
            killed = true;
            apply(1f);
            onComplete?.Invoke();
        }

        static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return t * (2f - t);
                case Ease.InCirc: return 1f - (float)Math.Sqrt(1f - t * t);
                case Ease.OutCirc: return (float)Math.Sqrt(1f - (t - 1f) * (t - 1f));
                case Ease.OutBounce:
                    if (t < 1f / 2.75f) return 7.5625f * t * t;
                    if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                    if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                    t -= 2.625f / 2.75f;
                    return 7.5625f * t * t + 0.984375f;
                default: return t;
            }
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent runner;

        public static int Kill(object targetOrId, bool complete = false)
        {
            int count = 0;
            foreach (Tween t in tweens.ToArray())
            {
                // Only the tween's target is matched, by reference, because these tweens carry no
                // id; DOTween also kills by an id set with SetId.
                if (t.killed || !ReferenceEquals(t.target, targetOrId))
                    continue;
                if (complete)
                    t.Complete();
                else
                    t.killed = true;
                count++;
            }
            tweens.RemoveAll(t => t.killed);
            return count;
        }

        internal static Tween To(object target, float duration, Action begin, Action<float> apply)
        {
            if (runner == null)
            {
                tweens.Clear();
                runner = GameObject.Hidden<DOTweenComponent>("[DOTween]");
            }
            Tween tween = new Tween { target = target, duration = duration, begin = begin, apply = apply };
            tweens.Add(tween);
            return tween;
        }

        internal static void Update(float dt)
        {
            foreach (Tween t in tweens.ToArray())
                t.Step(dt);
            tweens.RemoveAll(t => t.killed);
        }
    }

    public class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            DOTween.Update(Time.deltaTime);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }
}
