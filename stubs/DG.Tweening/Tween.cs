// Stand-in for DOTween (DG.Tweening): tweens that move a transform over game time, one step per frame.
using System;
using UnityEngine;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal Transform target;
        internal bool local, snap, active = true, playing, started, complete, stale, mute, speedBased, unscaled, autoKill = true;
        internal float duration, delay, delayLeft, pos;
        internal int loops = 1, done;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal TweenCallback<int> onWaypointChange;

        internal Tween(Transform target, bool local, float duration)
        {
            this.target = target;
            this.local = local;
            this.duration = duration;
        }

        internal abstract void Startup();
        // Distance of one loop, for speed-based tweens (duration is then units per second).
        internal abstract float Length();
        // e: eased fraction of the loop; loop: loops to add for Incremental; back: a Yoyo loop going back.
        internal abstract void Apply(float e, int loop, bool back);
        // A new loop begins (restart: the tween was restarted).
        internal virtual void Wrap(bool restart) { }

        float LoopTime => speedBased ? (duration > 0 ? Length() / duration : 0) : duration;
        int TotalLoops => loops < 0 ? int.MaxValue : Math.Max(1, loops);

        internal Vector3 Get() => local ? target.localPosition : target.position;

        internal void Set(Vector3 v)
        {
            if (snap) v = new Vector3(MathF.Round(v.x), MathF.Round(v.y), MathF.Round(v.z));
            if (local) target.localPosition = v; else target.position = v;
        }

        bool Alive()
        {
            if (active && target == null) active = false; // the target was destroyed
            return active;
        }

        void Begin()
        {
            if (!started) { started = true; Startup(); }
        }

        internal void Tick()
        {
            if (!Alive()) return;
            // DOTween keeps updating a tween whose target is inactive unless it is linked with
            // SetLink. Here the tween instead stops playing and is marked stale, and a later tween
            // added on the same transform kills it.
            if (!target.gameObject.activeInHierarchy) { playing = false; stale = true; return; }
            if (!playing) return;
            Begin();
            float dt = unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
            if (delayLeft > 0)
            {
                delayLeft -= dt;
                if (delayLeft > 0) return;
                dt = -delayLeft;
                delayLeft = 0;
            }
            float d = LoopTime, p = pos + dt;
            while (p >= d)
            {
                if (d <= 0 && loops < 0) { Show(); return; } // endless loops of nothing
                if (d <= 0 || done + 1 >= TotalLoops) { done = TotalLoops - 1; Finish(true); return; }
                pos = d; Show();
                if (!playing || !active) return;
                p -= d; done++; Wrap(false);
            }
            pos = p; Show();
        }

        void Show()
        {
            float d = LoopTime, f = d > 0 ? Math.Clamp(pos / d, 0, 1) : 1;
            bool back = loopType == LoopType.Yoyo && (done & 1) == 1;
            Apply(EaseCurve.Eval(ease, back ? 1 - f : f), loopType == LoopType.Incremental ? done : 0, back);
        }

        void Finish(bool callbacks)
        {
            pos = LoopTime;
            mute = !callbacks;
            Show();
            mute = false;
            complete = true;
            playing = false;
            if (callbacks) onComplete?.Invoke();
            if (autoKill && complete) active = false;
        }

        internal bool DoComplete(bool callbacks)
        {
            if (!Alive() || complete || loops < 0) return false;
            Begin();
            done = TotalLoops - 1;
            Finish(callbacks);
            return true;
        }

        internal bool DoPlay()
        {
            if (!Alive() || complete || playing) return false;
            playing = true;
            stale = false;
            return true;
        }

        internal bool DoPause()
        {
            if (!active || !playing) return false;
            playing = false;
            return true;
        }

        internal void DoRestart(bool includeDelay, float changeDelayTo)
        {
            if (!Alive()) return;
            if (changeDelayTo >= 0) delay = changeDelayTo;
            Begin();
            pos = 0; done = 0;
            complete = stale = false;
            playing = true;
            delayLeft = includeDelay ? delay : 0;
            Wrap(true);
            Show();
        }
    }

    public abstract class Tweener : Tween
    {
        internal Tweener(Transform target, bool local, float duration) : base(target, local, duration) { }
    }

    sealed class ShakeTween : Tweener
    {
        readonly float strength, randomness;
        readonly int vibrato;
        readonly bool fade;
        Vector3 start;
        Vector3[] keys;

        internal ShakeTween(Transform target, float duration, float strength, int vibrato, float randomness, bool fade)
            : base(target, false, duration)
        {
            this.strength = strength; this.vibrato = vibrato; this.randomness = randomness; this.fade = fade;
            ease = Ease.Linear;
        }

        static Vector3 Unit(Vector3 v)
        {
            float m = Vector3.Distance(v, Vector3.zero);
            return m < 1e-4f ? Vector3.up : v * (1 / m);
        }

        static Vector3 Rand() => new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f));

        // Random offsets, each roughly opposite the last (bent by randomness degrees), shrinking when fading out,
        // with the start position at both ends.
        internal override void Startup()
        {
            start = Get();
            int n = Math.Max(2, (int)(vibrato * duration));
            keys = new Vector3[n + 1];
            keys[0] = keys[n] = Vector3.zero;
            Vector3 dir = Unit(Rand());
            for (int i = 1; i < n; i++)
            {
                dir = Unit(dir * -1 + Rand() * (randomness / 180f));
                keys[i] = dir * (strength * (fade ? 1 - i / (float)n : 1));
            }
        }

        internal override float Length() => strength;

        internal override void Apply(float e, int loop, bool back)
        {
            float x = Math.Clamp(e, 0, 1) * (keys.Length - 1);
            int i = Math.Min((int)x, keys.Length - 2);
            Set(start + Vector3.Lerp(keys[i], keys[i + 1], x - i));
        }
    }
}

namespace DG.Tweening.Core
{
    public abstract class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct, IPlugOptions
    {
        public T1 startValue;
        public T2 endValue;
        public TPlugOptions plugOptions;

        internal TweenerCore(Transform target, bool local, float duration) : base(target, local, duration) { }
    }

    sealed class MoveTween : TweenerCore<Vector3, Vector3, VectorOptions>
    {
        internal MoveTween(Transform target, bool local, Vector3 endValue, float duration, AxisConstraint axis, bool snapping)
            : base(target, local, duration)
        {
            this.endValue = endValue;
            plugOptions.axisConstraint = axis;
            snap = snapping;
        }

        Vector3 To => plugOptions.axisConstraint == AxisConstraint.Y ? new Vector3(startValue.x, endValue.y, startValue.z) : endValue;

        internal override void Startup() => startValue = Get();

        internal override float Length() => Vector3.Distance(startValue, To);

        internal override void Apply(float e, int loop, bool back)
        {
            Vector3 v = startValue + (To - startValue) * (e + loop);
            if (plugOptions.axisConstraint == AxisConstraint.Y) { var c = Get(); v = new Vector3(c.x, v.y, c.z); }
            Set(v);
        }
    }
}
