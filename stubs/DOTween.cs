/*
 * Stand-in for DOTween (DG.Tweening): only the tweens the scripts call. Each moves its target
 * linearly over its duration with the engine's frames, after its delay, then runs OnComplete once.
 * A tween whose target is destroyed stops.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tween
    {
        internal UnityEngine.Object target;
        internal float duration, delay, waited, elapsed;
        internal Func<Action<float>> begin;
        internal TweenCallback onComplete;
        private Action<float> apply;

        // False once the tween has finished.
        internal bool Step(float deltaTime)
        {
            if (target == null) return false;
            if (waited < delay)
            {
                waited += deltaTime;
                return true;
            }
            apply ??= begin();
            elapsed += deltaTime;
            // Progress is linear here; DOTween uses OutQuad easing by default.
            float t = duration <= 0 ? 1 : Mathf.Clamp01(elapsed / duration);
            apply(t);
            if (t < 1) return true;
            onComplete?.Invoke();
            return false;
        }
    }

    public class Tweener : Tween { }

    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();

        internal static Tweener Add(UnityEngine.Object target, float duration, Func<Action<float>> begin)
        {
            var tween = new Tweener { target = target, duration = duration, begin = begin };
            tweens.Add(tween);
            return tween;
        }

        internal static void Step(float deltaTime)
        {
            foreach (Tween tween in tweens.ToList())
            {
                bool running = false;
                Engine.Guard("tween", () => running = tween.Step(deltaTime));
                if (!running) tweens.Remove(tween);
            }
        }

        internal static void Clear() => tweens.Clear();
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T tween, float delay) where T : Tween { tween.delay = delay; return tween; }
        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween { tween.onComplete = action; return tween; }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
            => DOTween.Add(target, duration, () =>
            {
                float start = target.position.x;
                return t => { Vector3 p = target.position; p.x = Mathf.LerpUnclamped(start, endValue, t); target.position = p; };
            });

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
            => DOTween.Add(target, duration, () =>
            {
                Vector3 start = target.position;
                return t => target.position = Vector3.LerpUnclamped(start, endValue, t);
            });

        public static Tweener DOScale(this Transform target, float endValue, float duration)
            => DOTween.Add(target, duration, () =>
            {
                Vector3 start = target.localScale;
                return t => target.localScale = Vector3.LerpUnclamped(start, new Vector3(endValue, endValue, endValue), t);
            });

        // Random offsets within strength that shrink over the duration, then back where it was.
        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool snapping = false)
            => DOTween.Add(target, duration, () =>
            {
                Vector3 start = target.position;
                // The stub ignores vibrato, randomness and snapping, whereas DOTween uses them to
                // set the number of shakes, their spread in direction and whether positions are
                // rounded.
                return t => target.position = t >= 1 ? start : start + Vector3.Scale(strength,
                    new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), 0)) * (1 - t);
            });

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
            => DOTween.Add(target, duration, () =>
            {
                float start = target.alpha;
                return t => target.alpha = Mathf.LerpUnclamped(start, endValue, t);
            });
    }
}
