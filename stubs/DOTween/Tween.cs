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

        internal readonly object target;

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

        public void Kill()
        {
            if (!alive) return;
            alive = false;
            playing = false;
            running.Remove(this);
        }

        public void Pause() { playing = false; }

        public void Play() { if (alive) playing = true; }

        public void PlayBackwards()
        {
            if (!alive || !started) return;
            backwards = true;
            playing = true;
        }

        /// <summary>Back to the start, delay included, and playing.</summary>
        public void Restart()
        {
            if (!alive) return;
            backwards = false;
            complete = false;
            loop = 0;
            position = 0f;
            delayLeft = delay;
            if (started) Apply();
            playing = true;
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

        private static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
                default: return t * (2f - t);   // OutQuad, DOTween's default
            }
        }

        // ---- the value kinds the shortcuts use ----

        internal static V4 V(Vector3 v) { return new V4(v.x, v.y, v.z, 0f); }

        internal static Vector3 V3(V4 v) { return new Vector3(v.X, v.Y, v.Z); }

        internal static int KillTargetTweens(object target)
        {
            int count = 0;
            foreach (Tween t in running.ToArray())
            {
                if (t.alive && ReferenceEquals(t.target, target)) { t.Kill(); count++; }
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
