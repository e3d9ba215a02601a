// Stand-in for Unity's Coroutine, YieldInstruction, WaitForSeconds, WaitForEndOfFrame, WaitForFixedUpdate,
// WaitUntil, WaitWhile, CustomYieldInstruction and AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal IEnumerator m_root;
        internal string m_methodName;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal object m_wait;
        internal int m_yieldFrame;
        internal float m_resumeTime;
        internal bool m_finished;
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public float waitTime { get; set; }
        float m_until = -1f;
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (m_until < 0f) m_until = Time.realtimeSinceStartup + waitTime;
                bool wait = Time.realtimeSinceStartup < m_until;
                if (!wait) m_until = -1f;
                return wait;
            }
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => !m_Predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => m_Predicate();
    }

    /// <summary>
    /// An operation that finishes on a later frame. Subclasses (web request, scene load) either override
    /// isDone/progress or call SetDone(); coroutines yielding it resume once isDone is true.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        bool m_done;
        float m_progress;
        Action<AsyncOperation> m_completed;
        public virtual bool isDone { get => m_done; protected set => m_done = value; }
        public virtual float progress { get => m_done ? 1f : m_progress; protected set => m_progress = value; }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        /// <summary>Called when the operation is done; added after it is done, it is called at once (as Unity does).</summary>
        public event Action<AsyncOperation> completed
        {
            add { if (m_done) value?.Invoke(this); else m_completed += value; }
            remove { m_completed -= value; }
        }
        /// <summary>Marks the operation done (progress 1) and raises completed.</summary>
        protected void SetDone()
        {
            if (m_done) return;
            m_done = true;
            m_progress = 1f;
            var c = m_completed; m_completed = null;
            try { c?.Invoke(this); } catch (Exception e) { Debug.LogException(e); }
        }
        internal void SetDoneInternal() => SetDone();
        internal void SetProgressInternal(float p) => m_progress = p;
    }
}
