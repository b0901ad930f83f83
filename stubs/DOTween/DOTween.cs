/*
 * Stand-in for DOTween (DG.Tweening): a small working replacement written from the scripts' calls,
 * not DOTween's code. Tweens run linearly, once a frame by the engine stand-in's Time.deltaTime, in
 * the order they were made, and take their start value when they first play.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T value);
}

namespace DG.Tweening.Plugins.Options
{
    // The axis that a vector tween sets, the others keeping their values.
    public enum AxisConstraint { None, X, Y }
}

namespace DG.Tweening
{
    public enum LogBehaviour { Default, Verbose, ErrorsOnly }

    public enum LoopType { Restart, Yoyo }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        static DOTween() => Engine.Tick += Update;

        // The settings change nothing here.
        public static void Init(bool recycleAllByDefault, bool useSafeMode, LogBehaviour logBehaviour)
        {
        }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) =>
            new Tweener(null, getter, setter, endValue, duration);

        public static Sequence Sequence() => new Sequence();

        internal static List<Tween> Of(Component target) =>
            tweens.Where(t => ReferenceEquals(t.target, target) && !t.killed && !t.done).ToList();

        private static void Update()
        {
            foreach (var tween in tweens.ToList())
            {
                // Tweens whose target was destroyed are killed.
                if (tween.TargetGone)
                    tween.killed = true;
                if (!tween.killed && !tween.done)
                    tween.Step(Time.deltaTime);
                if (tween.killed || tween.done)
                    tweens.Remove(tween);
            }
        }
    }

    public abstract class Tween
    {
        internal float duration, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal bool relative, begun, done, killed;
        internal Action onComplete;
        internal UnityEngine.Object target;

        protected Tween() => DOTween.tweens.Add(this);

        internal float Length => loops < 0 ? float.PositiveInfinity : duration * loops;
        internal virtual bool TargetGone => target is not null && target == null;

        internal abstract void Begin();

        // Sets the value at the given fraction of one loop.
        internal abstract void Apply(float fraction);

        // Sets the tween to the given time since its start, loops included.
        internal void Goto(float time)
        {
            if (!begun)
            {
                begun = true;
                Begin();
            }
            time = Math.Min(time, Length);
            var loop = duration > 0 ? (int)Math.Min(time / duration, loops < 0 ? int.MaxValue : loops - 1) : 0;
            var fraction = duration > 0 ? (time - loop * duration) / duration : 1;
            Apply(loopType == LoopType.Yoyo && loop % 2 == 1 ? 1 - fraction : fraction);
        }

        internal void Step(float deltaTime)
        {
            elapsed += deltaTime;
            if (elapsed < Length - 1e-4f)
                Goto(elapsed);
            else
                Complete();
        }

        internal void Complete()
        {
            Goto(Length);
            done = true;
            onComplete?.Invoke();
        }

        /// <summary>
        /// Rewind here does not pause, unlike DOTween's Rewind, which rewinds and pauses; a tween
        /// still in the update list plays again from its start.
        /// </summary>
        public void Rewind()
        {
            if (begun)
                Goto(0);
            elapsed = 0;
        }

        public void Kill() => killed = true;

        public CustomYieldInstruction WaitForCompletion() => new Completion(this);

        private class Completion : CustomYieldInstruction
        {
            private readonly Tween tween;

            public Completion(Tween tween) => this.tween = tween;

            public override bool keepWaiting => !tween.done && !tween.killed;
        }
    }

    public sealed class Tweener : Tween
    {
        private readonly DOGetter<Vector3> getter;
        private readonly DOSetter<Vector3> setter;
        private readonly AxisConstraint axis;
        private Vector3 start, end;

        // For shakes: the offset from the start value at each fraction.
        internal Func<float, Vector3> shake;

        internal Tweener(UnityEngine.Object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 end, float duration,
            AxisConstraint axis = AxisConstraint.None)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.end = end;
            this.duration = duration;
            this.axis = axis;
        }

        internal override void Begin()
        {
            start = getter();
            if (relative)
                end += start;
        }

        internal override void Apply(float fraction)
        {
            // Values move linearly, unlike DOTween, whose tweens ease with OutQuad unless another
            // ease is set.
            var value = shake != null ? start + shake(fraction) : start + (end - start) * fraction;
            var now = getter();
            if (axis == AxisConstraint.X)
                value = new Vector3(value.x, now.y, now.z);
            else if (axis == AxisConstraint.Y)
                value = new Vector3(now.x, value.y, now.z);
            setter(value);
        }
    }

    // Plays its tweens on its own time line; they play only through it.
    public sealed class Sequence : Tween
    {
        private readonly List<(float at, Tween tween)> items = new List<(float, Tween)>();
        private float lastAppendedAt;

        internal override bool TargetGone => items.Exists(item => item.tween.TargetGone);

        public Sequence Append(Tween tween)
        {
            lastAppendedAt = duration;
            return Insert(duration, tween);
        }

        public Sequence Join(Tween tween) => Insert(lastAppendedAt, tween);

        public Sequence Insert(float atPosition, Tween tween)
        {
            DOTween.tweens.Remove(tween);
            items.Add((atPosition, tween));
            duration = Math.Max(duration, atPosition + tween.Length);
            return this;
        }

        // The length of one loop.
        public float Duration() => duration;

        internal override void Begin()
        {
        }

        internal override void Apply(float fraction)
        {
            foreach (var (at, tween) in items)
                if (fraction * duration >= at || tween.begun)
                    tween.Goto(Math.Max(fraction * duration - at, 0));
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetRelative<T>(this T tween) where T : Tween
        {
            tween.relative = true;
            return tween;
        }

        public static T SetLoops<T>(this T tween, int loops, LoopType loopType) where T : Tween
        {
            tween.loops = loops;
            tween.loopType = loopType;
            return tween;
        }

        public static T OnComplete<T>(this T tween, Action action) where T : Tween
        {
            tween.onComplete = action;
            return tween;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) =>
            new Tweener(target, () => target.position, v => target.position = v, endValue, duration);

        public static Tweener DOMoveX(this Transform target, float endValue, float duration) =>
            new Tweener(target, () => target.position, v => target.position = v, new Vector3(endValue, 0), duration, AxisConstraint.X);

        public static Tweener DOMoveY(this Transform target, float endValue, float duration) =>
            new Tweener(target, () => target.position, v => target.position = v, new Vector3(0, endValue), duration, AxisConstraint.Y);

        // Adds its change to the position, so that it adds up with other tweens of the transform.
        public static Tweener DOBlendableMoveBy(this Transform target, Vector3 byValue, float duration)
        {
            var moved = Vector3.zero;
            return new Tweener(target, () => moved, v =>
            {
                target.position += v - moved;
                moved = v;
            }, byValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            new Tweener(target, () => target.localScale, v => target.localScale = v, Vector3.one * endValue, duration);

        public static Tweener DOScaleY(this Transform target, float endValue, float duration) =>
            new Tweener(target, () => target.localScale, v => target.localScale = v, new Vector3(0, endValue), duration, AxisConstraint.Y);

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration) =>
            new Tweener(target, () => target.eulerAngles, v => target.eulerAngles = v, endValue, duration);

        // Shakes the scale around its start value with a fading swing, vibrato times over the duration, ending on the start
        // value; the randomness is not used.
        public static Tweener DOShakeScale(this Transform target, float duration, float strength, int vibrato, float randomness) =>
            new Tweener(target, () => target.localScale, v => target.localScale = v, Vector3.zero, duration)
            {
                shake = f => Vector3.one * (strength * (1 - f) * (float)Math.Sin(2 * Math.PI * vibrato * f))
            };

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration) =>
            new Tweener(target, () => new Vector3(target.color.a, 0), v => target.color.a = v.x, new Vector3(endValue, 0), duration);

        // Sends the target's tweens to their end; endless ones are left as they are.
        public static void DOComplete(this Component target)
        {
            foreach (var tween in DOTween.Of(target).Where(t => t.loops >= 0))
                tween.Complete();
        }

        public static void DOKill(this Component target) => DOTween.Of(target).ForEach(tween => tween.Kill());
    }
}
