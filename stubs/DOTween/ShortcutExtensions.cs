// Stand-in for DOTween (DG.Tweening): the DO... shortcuts on transforms and UI elements
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum RotateMode { Fast, WorldAxisAdd }

    public enum PathType { CatmullRom }

    public enum ScrambleMode { None, Numerals }

    public static class ShortcutExtensions
    {
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        public static Tween DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            return DOTween.To(target, duration, () => from = target.position, p => target.position = from + (endValue - from) * p);
        }

        public static Tween DOMoveY(this Transform target, float endValue, float duration)
        {
            float from = 0f;
            return DOTween.To(target, duration, () => from = target.position.y, p =>
            {
                Vector3 position = target.position;
                position.y = from + (endValue - from) * p;
                target.position = position;
            });
        }

        public static Tween DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Quaternion from = Quaternion.identity;
            return DOTween.To(target, duration, () => from = target.rotation, p => target.rotation = mode == RotateMode.WorldAxisAdd
                ? Quaternion.Euler(endValue * p) * from
                : Quaternion.SlerpUnclamped(from, Quaternion.Euler(endValue), p));
        }

        public static Tween DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            return DOTween.To(target, duration, () => from = target.localScale, p => target.localScale = from + (endValue - from) * p);
        }

        // Swings towards punch and back, vibrato times, shrinking to nothing at the end.
        public static Tween DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            Vector3 from = Vector3.zero;
            return DOTween.To(target, duration, () => from = target.localScale, p =>
            {
                float swing = Mathf.Sin(p * Mathf.PI * (vibrato + 1));
                if (swing < 0f)
                    swing *= elasticity;
                target.localScale = p >= 1f ? from : from + punch * (swing * (1f - p));
            }).SetEase(Ease.Linear);
        }

        /// <summary>
        /// Each axis follows one sine curve, with x and z going out while y goes in, so randomness
        /// is ignored and the shake repeats exactly, whereas DOTween picks random directions.
        /// </summary>
        public static Tween DOShakeScale(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            Vector3 from = Vector3.zero;
            return DOTween.To(target, duration, () => from = target.localScale, p =>
            {
                float amount = strength * Mathf.Sin(p * Mathf.PI * vibrato) * (fadeOut ? 1f - p : 1f);
                target.localScale = p >= 1f ? from : from + new Vector3(amount, -amount, amount);
            }).SetEase(Ease.Linear);
        }

        // A Catmull-Rom curve from the current position through every point, ending on the last.
        public static Tween DOPath(this Transform target, Vector3[] path, float duration, PathType pathType)
        {
            Vector3[] points = new Vector3[path.Length + 1];
            path.CopyTo(points, 1);
            return DOTween.To(target, duration, () => points[0] = target.position, p =>
            {
                int segments = points.Length - 1;
                if (p >= 1f || segments == 0)
                {
                    target.position = points[segments];
                    return;
                }
                float u = Mathf.Max(p, 0f) * segments;
                int i = Mathf.Min((int)u, segments - 1);
                float t = u - i;
                Vector3 p0 = points[Mathf.Max(i - 1, 0)], p1 = points[i], p2 = points[i + 1], p3 = points[Mathf.Min(i + 2, segments)];
                target.position = 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (t * t) + (3f * p1 - p0 - 3f * p2 + p3) * (t * t * t));
            });
        }

        public static Tween DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            float from = 0f;
            return DOTween.To(target, duration, () => from = target.anchoredPosition.x, p =>
            {
                Vector2 position = target.anchoredPosition;
                position.x = from + (endValue - from) * p;
                target.anchoredPosition = position;
            });
        }

        public static Tween DOFade(this CanvasGroup target, float endValue, float duration)
        {
            float from = 0f;
            return DOTween.To(target, duration, () => from = target.alpha, p => target.alpha = from + (endValue - from) * p);
        }

        public static Tween DOColor(this Graphic target, Color endValue, float duration)
        {
            Color from = Color.clear;
            return DOTween.To(target, duration, () => from = target.color, p => target.color = Color.Lerp(from, endValue, p));
        }

        public static Tween DOFade(this Graphic target, float endValue, float duration)
        {
            float from = 0f;
            return DOTween.To(target, duration, () => from = target.color.a, p => target.color = WithAlpha(target.color, from + (endValue - from) * p));
        }

        public static Tween DOFillAmount(this Image target, float endValue, float duration)
        {
            float from = 0f;
            return DOTween.To(target, duration, () => from = target.fillAmount, p => target.fillAmount = from + (endValue - from) * p);
        }

        // Writes the new text over the old one from the left; scrambling is not imitated.
        public static Tween DOText(this Text target, string endValue, float duration, bool richTextEnabled = true, ScrambleMode scrambleMode = ScrambleMode.None, string scrambleChars = null)
        {
            string from = "";
            return DOTween.To(target, duration, () => from = target.text ?? "", p =>
            {
                // richTextEnabled is ignored, so tags in endValue are cut partway while the text
                // types in; DOTween keeps tags whole when that flag is true.
                int shown = Mathf.Clamp((int)(endValue.Length * p), 0, endValue.Length);
                target.text = p >= 1f ? endValue : endValue.Substring(0, shown) + (from.Length > shown ? from.Substring(shown) : "");
            });
        }

        static Color WithAlpha(Color color, float alpha)
        {
            color.a = alpha;
            return color;
        }
    }
}
