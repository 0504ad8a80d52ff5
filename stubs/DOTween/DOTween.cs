// Small working replacement for DOTween: tweens on transforms advance each frame by
// Time.deltaTime, end exactly at their target (punches and shakes back at the start value), then
// call OnComplete. A duration of 0 or less ends on the next step. Ease.Unset plays linear, and
// shakes always fade out.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease
    {
        Unset,
        InElastic,
        OutElastic,
        InOutQuad,
        InOutBounce
    }

    public class Tween
    {
        internal Transform target;
        internal Action<Vector3> set;
        // The value at an eased progress from 0 to 1, given the value the tween started from.
        internal Func<Vector3, float, Vector3> value;
        internal Vector3 start;
        internal float duration, elapsed;
        internal Ease ease;
        internal Action onComplete;

        public Tween OnComplete(Action action)
        {
            onComplete = action;
            return this;
        }

        public Tween SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        internal static void Step()
        {
            foreach (var t in tweens.ToArray())
            {
                if (!tweens.Contains(t)) continue;
                if (!t.target)
                {
                    tweens.Remove(t);
                    continue;
                }
                t.elapsed += Time.deltaTime;
                float p = t.duration > 0 ? Math.Min(t.elapsed / t.duration, 1) : 1;
                t.set(t.value(t.start, p < 1 ? Eased(t.ease, p) : 1));
                if (p < 1) continue;
                tweens.Remove(t);
                t.onComplete?.Invoke();
            }
        }

        static float Eased(Ease ease, float t)
        {
            const float c = 2 * MathF.PI / 3;
            switch (ease)
            {
                case Ease.InElastic: return -MathF.Pow(2, 10 * t - 10) * MathF.Sin((t * 10 - 10.75f) * c);
                case Ease.OutElastic: return MathF.Pow(2, -10 * t) * MathF.Sin((t * 10 - 0.75f) * c) + 1;
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - (2 - 2 * t) * (2 - 2 * t) / 2;
                case Ease.InOutBounce: return t < 0.5f ? (1 - OutBounce(1 - 2 * t)) / 2 : (1 + OutBounce(2 * t - 1)) / 2;
                default: return t;
            }
        }

        static float OutBounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1 / d) return n * t * t;
            if (t < 2 / d) return n * (t -= 1.5f / d) * t + 0.75f;
            if (t < 2.5f / d) return n * (t -= 2.25f / d) * t + 0.9375f;
            return n * (t -= 2.625f / d) * t + 0.984375f;
        }
    }

    public static class ShortcutExtensions
    {
        static Tween Add(Transform target, Func<Vector3> get, Action<Vector3> set, float duration, Func<Vector3, float, Vector3> value)
        {
            var t = new Tween { target = target, set = set, value = value, start = get(), duration = duration };
            DOTween.tweens.Add(t);
            return t;
        }

        static Tween Scale(Transform target, float duration, Func<Vector3, float, Vector3> value) =>
            Add(target, () => target.localScale, v => target.localScale = v, duration, value);

        static Vector3 Punch(Vector3 start, Vector3 punch, int vibrato, float p) => start + punch * (MathF.Sin(p * MathF.PI * vibrato) * (1 - p));

        static Vector3 Shake(Vector3 start, float strength, float p) => p < 1 ? start + UnityEngine.Random.insideUnitSphere * (strength * (1 - p)) : start;

        public static Tween DOMove(this Transform target, Vector3 endValue, float duration) =>
            Add(target, () => target.position, v => target.position = v, duration, (s, p) => Vector3.LerpUnclamped(s, endValue, p));

        public static Tween DOScale(this Transform target, Vector3 endValue, float duration) =>
            Scale(target, duration, (s, p) => Vector3.LerpUnclamped(s, endValue, p));

        /// <summary>
        /// elasticity is ignored in this stub, unlike DOTween, where it sets how far the punch
        /// swings back past the start value.
        /// </summary>
        public static Tween DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1) =>
            Scale(target, duration, (s, p) => Punch(s, punch, vibrato, p));

        public static Tween DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1) =>
            Add(target, () => target.localRotation.eulerAngles, v => target.localRotation = Quaternion.Euler(v), duration, (s, p) => Punch(s, punch, vibrato, p));

        /// <summary>
        /// randomness and vibrato are ignored here, unlike DOTween, which uses them for the spread
        /// of shake directions and the number of shakes.
        /// </summary>
        public static Tween DOShakeScale(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool fadeOut = true) =>
            Scale(target, duration, (s, p) => Shake(s, strength, p));

        /// <summary>
        /// snapping is ignored here as well; in DOTween it rounds the shaken position to whole
        /// numbers.
        /// </summary>
        public static Tween DOShakePosition(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true) =>
            Add(target, () => target.localPosition, v => target.localPosition = v, duration, (s, p) => Shake(s, strength, p));

        /// <summary>
        /// complete is ignored here: DOTween, given true, first sends the tweens to their end and
        /// fires OnComplete, while this stub only drops them.
        /// </summary>
        public static int DOKill(this Transform target, bool complete = false) => DOTween.tweens.RemoveAll(t => t.target == target);
    }
}
