// Stand-in for Unity's Coroutine, YieldInstruction, WaitForSeconds, WaitForEndOfFrame and AsyncOperation.
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal IEnumerator m_routine;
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

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>An operation that finishes on a later frame (web request, scene load); coroutines yielding it resume once isDone.</summary>
    public class AsyncOperation : YieldInstruction
    {
        float m_progress;
        public bool isDone { get; private set; }
        public float progress => isDone ? 1f : m_progress;
        public bool allowSceneActivation { get; set; } = true;
        internal void SetDone() => isDone = true;
        internal void SetProgress(float p) => m_progress = p;
    }
}
