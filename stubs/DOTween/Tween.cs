// Stand-in for DOTween's Tween/Tweener classes and its update loop (DG.Tweening.Tween, Tweener, the DOTween manager).
using System;
using System.Collections.Generic;
using UnityEngine;
using V4 = System.Numerics.Vector4;

namespace DG.Tweening
{
    /// <summary>
    /// One tween: moves up to four floats, read and written through a getter and a setter, from a start value to an
    /// end value over duration seconds of scaled time, stepped on StandIn.OnFrame.
    /// </summary>
    public abstract class Tween
    {
        private static readonly List<Tween> running = new List<Tween>();
        private static bool hooked;

        public object id;
        public object target;

        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal bool autoKill = true;
        internal TweenCallback onComplete;
        internal TweenCallback onStepComplete;

        private readonly UnityEngine.Object unityTarget;
        private readonly Func<V4> getter;
        private readonly Action<V4> setter;
        private readonly Func<V4, V4> endFor;   // end value from the start value (rotations); null: end is fixed
        private V4 start, end, given;

        private bool alive = true;
        private bool playing = true;
        private bool backwards;
        private bool started;
        private bool complete;
        private float delayLeft;
        private float position;                 // seconds into the current loop
        private int loop;                       // index of the current loop

        internal Tween(object target, Func<V4> getter, Action<V4> setter, V4 endValue, float duration, Func<V4, V4> endFor = null)
        {
            Hook();
            this.target = target;
            unityTarget = target as UnityEngine.Object;
            this.getter = getter;
            this.setter = setter;
            given = endValue;
            this.endFor = endFor;
            this.duration = duration;
            running.Add(this);
        }

        internal bool active { get { return alive; } }

        public bool IsPlaying() { return alive && playing; }

        public void Kill(bool complete = false)
        {
            if (!alive) return;
            if (complete) Complete();
            alive = false;
            playing = false;
            running.Remove(this);
        }

        public void Pause() { playing = false; }

        public void Play() { if (alive) playing = true; }

        public void PlayForward() { if (!alive) return; backwards = false; playing = true; }

        public void PlayBackwards()
        {
            if (!alive || !started) return;
            backwards = true;
            playing = true;
        }

        public void Restart(bool includeDelay = true)
        {
            if (!alive) return;
            GoToStart(includeDelay);
            playing = true;
        }

        public void Rewind(bool includeDelay = true)
        {
            if (!alive) return;
            GoToStart(includeDelay);
            playing = false;
        }

        public void Complete()
        {
            if (!alive || complete) return;
            if (!started) Startup();
            backwards = false;
            delayLeft = 0f;
            if (loops > 0) loop = loops - 1;
            position = duration;
            if (!Apply()) return;
            Finish();
        }

        // ---- settings used by the chain extensions ----

        internal void SetDelayValue(float value) { delay = value; if (!started) delayLeft = value; }

        internal void MakeFrom()
        {
            // Jumps to the given value at once and tweens back to the current one.
            V4 current = getter();
            start = endFor != null ? endFor(current) : given;
            end = current;
            started = true;
            Apply();
        }

        // ---- the frame loop ----

        private static void Hook()
        {
            if (hooked) return;
            hooked = true;
            StandIn.OnFrame += UpdateAll;
            StandIn.OnReset += KillAll;
        }

        private static void KillAll()
        {
            foreach (Tween t in running.ToArray()) { t.alive = false; t.playing = false; }
            running.Clear();
        }

        private static void UpdateAll()
        {
            if (running.Count == 0) return;
            float dt = Time.deltaTime;
            foreach (Tween t in running.ToArray())
            {
                if (!t.alive) continue;
                if (t.TargetGone()) { t.Kill(); continue; }
                if (t.playing) t.Advance(dt);
            }
        }

        private bool TargetGone()
        {
            // A UnityEngine.Object that was destroyed compares equal to null while the reference is still held.
            return !ReferenceEquals(unityTarget, null) && unityTarget == null;
        }

        private void Advance(float dt)
        {
            if (backwards) { StepBackwards(dt); return; }
            if (complete) return;
            if (delayLeft > 0f)
            {
                delayLeft -= dt;
                if (delayLeft > 0f) return;
                dt = -delayLeft;
                delayLeft = 0f;
            }
            if (!started) Startup();
            position += dt;
            while (alive && playing && !backwards && position >= duration)
            {
                float over = position - duration;
                position = duration;
                if (!Apply()) return;
                if (loops >= 0 && loop + 1 >= loops) { Finish(); return; }
                loop++;
                if (loopType == LoopType.Incremental) { V4 change = end - start; start += change; end += change; }
                position = over;
                Call(onStepComplete);
                if (duration <= 0f && loops < 0) break;
            }
            if (alive && !complete) Apply();
        }

        private void StepBackwards(float dt)
        {
            complete = false;
            position -= dt;
            while (position < 0f)
            {
                if (loop == 0)
                {
                    position = 0f;
                    Apply();
                    playing = false;
                    return;
                }
                loop--;
                if (loopType == LoopType.Incremental) { V4 change = end - start; start -= change; end -= change; }
                position += duration;
            }
            Apply();
        }

        private void Startup()
        {
            started = true;
            start = getter();
            end = endFor != null ? endFor(start) : given;
        }

        private void GoToStart(bool includeDelay)
        {
            if (started && loopType == LoopType.Incremental && loop > 0)
            {
                V4 change = end - start;
                start -= change * loop;
                end -= change * loop;
            }
            backwards = false;
            complete = false;
            loop = 0;
            position = 0f;
            delayLeft = includeDelay ? delay : 0f;
            if (started) Apply();
        }

        private void Finish()
        {
            complete = true;
            playing = false;
            Call(onStepComplete);
            Call(onComplete);
            if (autoKill) Kill();
        }

        // Writes the value for the current loop and position; a destroyed target or a failing setter kills the tween.
        private bool Apply()
        {
            if (TargetGone()) { Kill(); return false; }
            float t = duration > 0f ? Mathf.Clamp01(position / duration) : 1f;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) t = 1f - t;
            float e = Evaluate(ease, t);
            try
            {
                setter(start + (end - start) * e);
                return true;
            }
            catch (Exception)
            {
                Kill();
                return false;
            }
        }

        private static void Call(TweenCallback callback)
        {
            if (callback == null) return;
            try { callback(); }
            catch (Exception ex) { Debug.LogException(ex); }
        }

        internal static float Evaluate(Ease ease, float t)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: { float u = t - 1f; return u * u * u + 1f; }
                case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : (t - 1f) * (2f * t - 2f) * (2f * t - 2f) + 1f;
                case Ease.InBack: return t * t * ((s + 1f) * t - s);
                case Ease.OutBack: { float u = t - 1f; return u * u * ((s + 1f) * u + s) + 1f; }
                case Ease.InOutBack:
                {
                    const float s2 = s * 1.525f;
                    float u = t * 2f;
                    if (u < 1f) return 0.5f * (u * u * ((s2 + 1f) * u - s2));
                    u -= 2f;
                    return 0.5f * (u * u * ((s2 + 1f) * u + s2) + 2f);
                }
                default: return t * (2f - t);   // OutQuad, Unset
            }
        }

        // ---- the value kinds the shortcuts use ----

        internal static V4 V(Vector3 v) { return new V4(v.x, v.y, v.z, 0f); }

        internal static Vector3 V3(V4 v) { return new Vector3(v.X, v.Y, v.Z); }

        internal static int KillTargetTweens(object target, bool complete)
        {
            int count = 0;
            foreach (Tween t in running.ToArray())
            {
                if (t.alive && ReferenceEquals(t.target, target)) { t.Kill(complete); count++; }
            }
            return count;
        }
    }

    /// <summary>A tween of one value (everything this stand-in makes is one).</summary>
    public class Tweener : Tween
    {
        internal Tweener(object target, Func<V4> getter, Action<V4> setter, V4 endValue, float duration, Func<V4, V4> endFor = null)
            : base(target, getter, setter, endValue, duration, endFor)
        {
        }
    }
}
