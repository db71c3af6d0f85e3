// Stand-in for DOTween: tweens move their values over time through EngineHost's frame loop,
// sequences play their parts in order, and OnComplete runs at the end. Linear easing only.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

    public abstract class Tween
    {
        internal object target;
        internal float elapsed;
        internal bool started, completed, killed, paused;
        internal TweenCallback onComplete;
        public abstract float Duration();
        internal abstract void Apply(float time);

        /// <summary>
        /// A completed tween stays active here until Kill; DOTween kills tweens on completion by
        /// default, so there IsActive turns false.
        /// </summary>
        public bool IsActive() => !killed;
        public bool IsPlaying() => !killed && !paused && !completed;
        public void Play() => paused = false;
        public void Pause() => paused = true;
        public void Kill(bool complete = false)
        {
            if (killed) return;
            if (complete) Complete();
            killed = true;
            DOTween.sTweens.Remove(this);
        }
        public void Complete()
        {
            if (killed || completed) return;
            Goto(Duration());
        }

        /// <summary>Moves to a time; at the end it completes once and leaves the engine.</summary>
        internal void Goto(float time)
        {
            elapsed = Math.Min(time, Duration());
            Apply(elapsed);
            if (elapsed >= Duration() && !completed)
            {
                completed = true;
                DOTween.sTweens.Remove(this);
                onComplete?.Invoke();
            }
        }
    }

    public class Tweener : Tween
    {
        readonly float mDuration;
        readonly Action mCapture;
        readonly Action<float> mApply;
        internal Tweener(object target, float duration, Action capture, Action<float> apply) { this.target = target; mDuration = duration; mCapture = capture; mApply = apply; }
        public override float Duration() => mDuration;
        internal override void Apply(float time)
        {
            if (!started) { started = true; mCapture(); }
            // Progress is applied linearly, whereas DOTween's default ease is OutQuad.
            mApply(mDuration <= 0 ? 1 : Mathf.Clamp01(time / mDuration));
        }
    }

    public sealed class Sequence : Tween
    {
        class Part { public float at; public Tween tween; public TweenCallback callback; public bool fired; }
        readonly List<Part> mParts = new List<Part>();
        float mDuration;

        public override float Duration() => mDuration;
        public Sequence Append(Tween t) => Insert(mDuration, t);
        public Sequence Insert(float at, Tween t)
        {
            if (t == null) return this;
            DOTween.sTweens.Remove(t);
            mParts.Add(new Part { at = at, tween = t });
            mDuration = Math.Max(mDuration, at + t.Duration());
            return this;
        }
        public Sequence AppendCallback(TweenCallback cb) { mParts.Add(new Part { at = mDuration, callback = cb }); return this; }

        internal override void Apply(float time)
        {
            foreach (var p in mParts.ToList())
            {
                if (killed) return;
                if (time < p.at) continue;
                if (p.tween != null) { if (!p.tween.killed && !p.tween.completed) p.tween.Goto(time - p.at); }
                else if (!p.fired) { p.fired = true; p.callback?.Invoke(); }
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback cb) where T : Tween { t.onComplete = cb; return t; }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> sTweens = new List<Tween>();

        public static Sequence Sequence() { var s = new Sequence(); sTweens.Add(s); return s; }
        public static int Kill(object target, bool complete = false)
        {
            var list = sTweens.Where(t => Equals(t.target, target)).ToList();
            foreach (var t in list) t.Kill(complete);
            return list.Count;
        }
        public static void KillAll() { foreach (var t in sTweens.ToList()) t.Kill(); }

        internal static Tweener To(object target, float duration, Action capture, Action<float> apply)
        {
            var t = new Tweener(target, duration, capture, apply);
            sTweens.Add(t);
            return t;
        }

        /// <summary>EngineHost calls this once a frame. A tween whose target was destroyed is killed.</summary>
        internal static void Step(float dt)
        {
            foreach (var t in sTweens.ToList())
            {
                if (t.killed || t.completed || t.paused || !sTweens.Contains(t)) continue;
                if (t.target is UnityEngine.Object o && o == null) { t.Kill(); continue; }
                try { t.Goto(t.elapsed + dt); }
                catch (Exception e) { Debug.LogException(e); t.Kill(); }
            }
        }
    }

    public static class ShortcutExtensions
    {
        static Vector3 Lerp(Vector3 a, Vector3 b, float k) => Vector3.LerpUnclamped(a, b, k);

        /// <summary>
        /// snapping is ignored here; DOTween rounds the values to whole numbers when it is set.
        /// </summary>
        public static Tweener DOMove(this Transform t, Vector3 end, float duration, bool snapping = false)
        {
            Vector3 start = default;
            return DOTween.To(t, duration, () => start = t.position, k => t.position = Lerp(start, end, k));
        }
        public static Tweener DOLocalMove(this Transform t, Vector3 end, float duration, bool snapping = false)
        {
            Vector3 start = default;
            return DOTween.To(t, duration, () => start = t.localPosition, k => t.localPosition = Lerp(start, end, k));
        }
        /// <summary>
        /// mode is ignored: every axis always takes its shortest turn, whereas DOTween's
        /// FastBeyond360 can turn past 360 degrees.
        /// </summary>
        public static Tweener DORotate(this Transform t, Vector3 end, float duration, RotateMode mode = RotateMode.Fast)
        {
            Vector3 start = default, delta = default;
            return DOTween.To(t, duration, () =>
            {
                start = t.eulerAngles;
                delta = new Vector3(Shortest(start.x, end.x), Shortest(start.y, end.y), Shortest(start.z, end.z));
            }, k => t.rotation = Quaternion.Euler(start + delta * k));
        }
        static float Shortest(float from, float to)
        {
            float d = Mathf.Repeat(to - from, 360f);
            return d > 180f ? d - 360f : d;
        }
        public static Tweener DOScale(this Transform t, float end, float duration) => t.DOScale(new Vector3(end, end, end), duration);
        public static Tweener DOScale(this Transform t, Vector3 end, float duration)
        {
            Vector3 start = default;
            return DOTween.To(t, duration, () => start = t.localScale, k => t.localScale = Lerp(start, end, k));
        }
        public static Tweener DOScaleX(this Transform t, float end, float duration)
        {
            float start = 0;
            return DOTween.To(t, duration, () => start = t.localScale.x, k => t.localScale = new Vector3(Mathf.LerpUnclamped(start, end, k), t.localScale.y, t.localScale.z));
        }
        public static Tweener DOScaleY(this Transform t, float end, float duration)
        {
            float start = 0;
            return DOTween.To(t, duration, () => start = t.localScale.y, k => t.localScale = new Vector3(t.localScale.x, Mathf.LerpUnclamped(start, end, k), t.localScale.z));
        }
        /// <summary>Adds the punch to the scale and shakes back to where it started.</summary>
        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            // elasticity is ignored here; in DOTween it sets how far the scale swings back past
            // its start.
            Vector3 start = default;
            int waves = Math.Max(1, vibrato);
            return DOTween.To(t, duration, () => start = t.localScale,
                k => t.localScale = k >= 1 ? start : start + punch * ((1 - k) * (float)Math.Sin(Math.PI * (k * waves + 0.5f))));
        }
        public static Tweener DOAnchorPosX(this RectTransform t, float end, float duration, bool snapping = false)
        {
            float start = 0;
            return DOTween.To(t, duration, () => start = t.anchoredPosition.x, k => t.anchoredPosition = new Vector2(Mathf.LerpUnclamped(start, end, k), t.anchoredPosition.y));
        }
        public static Tweener DOAnchorPosY(this RectTransform t, float end, float duration, bool snapping = false)
        {
            float start = 0;
            return DOTween.To(t, duration, () => start = t.anchoredPosition.y, k => t.anchoredPosition = new Vector2(t.anchoredPosition.x, Mathf.LerpUnclamped(start, end, k)));
        }
        public static Tweener DOFade(this CanvasGroup g, float end, float duration)
        {
            float start = 0;
            return DOTween.To(g, duration, () => start = g.alpha, k => g.alpha = Mathf.LerpUnclamped(start, end, k));
        }
        public static Tweener DOFade(this UnityEngine.UI.Graphic g, float end, float duration)
        {
            float start = 0;
            return DOTween.To(g, duration, () => start = g.color.a, k => { var c = g.color; c.a = Mathf.LerpUnclamped(start, end, k); g.color = c; });
        }
        public static Tweener DOFade(this AudioSource s, float end, float duration)
        {
            float start = 0;
            return DOTween.To(s, duration, () => start = s.volume, k => s.volume = Mathf.LerpUnclamped(start, end, k));
        }
        /// <summary>Kills the tweens of this object (its transform's included).</summary>
        public static int DOKill(this Component c, bool complete = false) => DOTween.Kill(c, complete) + (c is Transform ? 0 : DOTween.Kill(c.transform, complete));
    }
}
