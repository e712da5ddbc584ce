// Stand-in for the DOTween tweening add-on (DG.Tweening): tweens that really move values over frames, advanced by TweenRunner.Tick.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InBack, OutBack, InOutBack, InBounce, OutBounce, InOutBounce
    }

    /// <summary>A running tween or sequence. Time is local: 0 when it starts, Duration when it ends.</summary>
    public abstract class Tween
    {
        internal const float Eps = 1e-4f;
        internal UnityEngine.Object target;
        internal Sequence owner;
        internal bool independentUpdate, autoKill = true, speedBased, started, completed, killed;
        internal Ease ease = Ease.OutQuad;
        internal float elapsed;
        internal TweenCallback onComplete;

        internal abstract float Duration { get; }
        /// <summary>Called when the tween starts running (a Sequence's child: when the Sequence reaches it).</summary>
        internal virtual void Begin() { }
        /// <summary>Applies the state at local time <paramref name="time"/> (done: the end state, exactly).</summary>
        internal abstract void Apply(float time, bool done);

        internal bool TargetDestroyed => !ReferenceEquals(target, null) && target == null;

        /// <summary>Moves the tween to local time <paramref name="time"/>; completes it when the time reaches its duration.</summary>
        internal void Goto(float time)
        {
            if (completed || killed) return;
            if (TargetDestroyed) { killed = true; return; }
            if (!started) { started = true; Begin(); }
            elapsed = time;
            bool done = time >= Duration - Eps;
            Apply(time, done);
            if (!done || killed) return;
            completed = true;
            if (autoKill) killed = true;
            onComplete?.Invoke();
        }

        public bool IsActive() => !killed;
        public bool IsComplete() => completed;

        /// <summary>Stops the tween; with <paramref name="complete"/> it first jumps to its end (and OnComplete fires).</summary>
        public void Kill(bool complete = false)
        {
            if (killed) return;
            if (complete) Goto(float.PositiveInfinity);
            killed = true;
        }
    }

    /// <summary>A tween of one value (a float is carried in x).</summary>
    public class Tweener : Tween
    {
        readonly Func<Vector3> _get;
        readonly Action<Vector3> _set;
        internal Vector3 start, end;
        readonly float _durationOrSpeed;
        internal bool isFrom;
        internal float jumpPower;
        internal int numJumps;

        internal Tweener(UnityEngine.Object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration)
        {
            this.target = target;
            _get = get;
            _set = set;
            this.end = end;
            _durationOrSpeed = duration;
            start = get();
            TweenRunner.Add(this);
        }

        internal override float Duration
        {
            get
            {
                if (!speedBased) return _durationOrSpeed;
                return _durationOrSpeed > 0 ? Vector3.Distance(start, end) / _durationOrSpeed : 0f;
            }
        }

        internal override void Begin()
        {
            // A standalone tween captured its start when created; a Sequence's child captures it now.
            if (owner != null && !isFrom) start = _get();
        }

        /// <summary>Swaps: starts at the given end value (applied now) and goes to the current value.</summary>
        internal void MakeFrom()
        {
            if (isFrom) return;
            isFrom = true;
            (start, end) = (end, start);
            _set(start);
        }

        internal override void Apply(float time, bool done)
        {
            if (done) { _set(end); return; }
            float d = Duration;
            float p = d > 0 ? Eases.Evaluate(ease, Math.Clamp(time / d, 0f, 1f)) : 1f;
            Vector3 v = start + (end - start) * p;
            if (numJumps > 0)
            {
                float raw = Math.Clamp(time / d, 0f, 1f) * numJumps;
                float f = raw - (float)Math.Floor(raw);
                v.y += jumpPower * 4f * f * (1f - f);
            }
            _set(v);
        }
    }

    /// <summary>Tweens and intervals placed on one timeline; the children are run by the Sequence only.</summary>
    public sealed class Sequence : Tween
    {
        readonly List<(Tween tween, float at)> _items = new List<(Tween, float)>();
        float _length, _lastInsert;

        internal Sequence() { ease = Ease.Linear; TweenRunner.Add(this); }

        internal override float Duration => _length;

        void Insert(Tween t, float at)
        {
            if (t == null) return;
            t.owner = this;
            TweenRunner.Remove(t);
            _items.Add((t, at));
            _lastInsert = at;
            _length = Math.Max(_length, at + t.Duration);
        }

        public Sequence Append(Tween t) { Insert(t, _length); return this; }
        public Sequence Join(Tween t) { Insert(t, _lastInsert); return this; }
        public Sequence AppendInterval(float interval) { _length += Math.Max(0f, interval); return this; }

        internal override void Apply(float time, bool done)
        {
            foreach (var (tween, at) in _items.ToArray())
            {
                if (killed) return;
                if (done) tween.Goto(float.PositiveInfinity);
                else if (time >= at) tween.Goto(time - at);
            }
        }
    }

    public static class DOTween
    {
        public static Sequence Sequence() => new Sequence();
    }

    /// <summary>Settings shared by tweens and sequences; each returns the tween it was called on.</summary>
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        /// <summary>true: runs on unscaled time (moves while Time.timeScale is 0).</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.independentUpdate = isIndependentUpdate; return t; }
        /// <summary>true: the duration argument is a speed in units per second.</summary>
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween { t.speedBased = isSpeedBased; return t; }
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T From<T>(this T t) where T : Tweener { t.MakeFrom(); return t; }
    }

    /// <summary>The DO* shortcuts on Unity components.</summary>
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
            => new Tweener(target, () => target.position, v => target.position = v, endValue, duration);

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
            => new Tweener(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
            => new Tweener(target, () => target.localScale, v => target.localScale = v, endValue, duration);

        public static Tweener DOScale(this Transform target, float endValue, float duration)
            => target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        /// <summary>Moves the position in numJumps arcs of height jumpPower to endValue. A Sequence, as
        /// DOTween's is, so SetSpeedBased has no effect on it.</summary>
        public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            var s = DOTween.Sequence();
            s.target = target;
            return s.Append(new Tweener(target, () => target.position, v => target.position = v, endValue, duration)
                { jumpPower = jumpPower, numJumps = Math.Max(1, numJumps), ease = Ease.Linear });
        }

        /// <summary>Adds byValue to the local position over time, frame by frame, so it blends with other moves.</summary>
        public static Tweener DOBlendableLocalMoveBy(this Transform target, Vector3 byValue, float duration)
        {
            Vector3 applied = Vector3.zero;
            return new Tweener(target, () => applied, v =>
            {
                target.localPosition += v - applied;
                applied = v;
            }, byValue, duration);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
            => new Tweener(target, () => new Vector3(target.alpha, 0, 0), v => target.alpha = v.x,
                new Vector3(endValue, 0, 0), duration);
    }

    /// <summary>Runs the tweens; the engine stand-in's frame step calls Tick once per frame.</summary>
    public static class TweenRunner
    {
        static readonly List<Tween> Active = new List<Tween>();

        internal static void Add(Tween t) => Active.Add(t);
        internal static void Remove(Tween t) => Active.Remove(t);

        public static void Tick(float unscaledDelta, float scaledDelta)
        {
            foreach (var t in Active.ToArray())
            {
                if (t.owner != null || t.killed || t.completed) continue;
                float dt = t.independentUpdate ? unscaledDelta : scaledDelta;
                if (t.started && dt <= 0f) continue;
                t.Goto(t.elapsed + Math.Max(0f, dt));
            }
            Active.RemoveAll(t => t.owner != null || t.killed || t.completed);
        }

        public static void Clear() => Active.Clear();
    }

    static class Eases
    {
        const float S = 1.70158f;

        public static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine: return -((float)Math.Cos(Math.PI * t) - 1f) / 2f;
                case Ease.InQuad: return t * t;
                case Ease.Unset:
                case Ease.OutQuad: return 1f - (1f - t) * (1f - t);
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - (2f - 2f * t) * (2f - 2f * t) / 2f;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1f - (1f - t) * (1f - t) * (1f - t);
                case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - (float)Math.Pow(2f - 2f * t, 3) / 2f;
                case Ease.InBack: return t * t * ((S + 1f) * t - S);
                case Ease.OutBack: { float u = t - 1f; return u * u * ((S + 1f) * u + S) + 1f; }
                case Ease.InOutBack: return t < 0.5f ? Evaluate(Ease.InBack, 2f * t) / 2f : 0.5f + Evaluate(Ease.OutBack, 2f * t - 1f) / 2f;
                case Ease.InBounce: return 1f - OutBounce(1f - t);
                case Ease.OutBounce: return OutBounce(t);
                case Ease.InOutBounce: return t < 0.5f ? (1f - OutBounce(1f - 2f * t)) / 2f : (1f + OutBounce(2f * t - 1f)) / 2f;
                default: return t;
            }
        }

        static float OutBounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1f / d) return n * t * t;
            if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
            if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
            t -= 2.625f / d;
            return n * t * t + 0.984375f;
        }
    }
}
