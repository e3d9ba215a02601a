// Stand-in for DOTween Pro's DOTweenAnimation component (DG.Tweening.DOTweenAnimation).
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// A tween of its own transform set up by fields (prefab values). The tween is built at Start, or on the first
    /// DORestart call before that; autoPlay plays it at Start. A tween that was killed (DOKill on the transform) is
    /// built again by the next DORestart.
    /// </summary>
    public class DOTweenAnimation : MonoBehaviour
    {
        public enum AnimationType { None, LocalMove, Scale }

        public string id = "";
        public AnimationType animationType = AnimationType.None;
        public float duration = 1f;
        public float delay;
        public int loops = 1;
        public LoopType loopType = LoopType.Restart;
        public Vector3 endValueV3;
        public bool isFrom;
        public bool autoPlay = true;

        // Private: not copied by Instantiate, as Unity does not serialise it.
        private Tween tween;

        private void Start()
        {
            if (tween != null && tween.active) return;   // already built by an early DORestart
            Build();
            if (tween != null && autoPlay) tween.Play();
        }

        private void OnDestroy()
        {
            if (tween != null) tween.Kill();
        }

        public void DOPause()
        {
            if (tween != null) tween.Pause();
        }

        /// <summary>Plays back to the start (no delay going backwards).</summary>
        public void DOPlayBackwards()
        {
            if (tween != null) tween.PlayBackwards();
        }

        public void DORestart()
        {
            DORestart(false);
        }

        /// <summary>Restarts from the beginning. fromHere only matters to relative tweens, which this stand-in lacks.</summary>
        public void DORestart(bool fromHere)
        {
            if (tween == null || !tween.active) Build();
            if (tween != null) tween.Restart();
        }

        // Builds the tween paused and kept when complete; From() jumps to the from value at once, as DOTween does when the tween is created.
        private void Build()
        {
            tween = null;
            Tweener t;
            switch (animationType)
            {
                case AnimationType.LocalMove:
                    t = transform.DOLocalMove(endValueV3, duration);
                    break;
                case AnimationType.Scale:
                    t = transform.DOScale(endValueV3, duration);
                    break;
                default:
                    return;
            }
            t.Pause();
            t.autoKill = false;
            t.SetDelay(delay).SetLoops(loops, loopType);
            if (isFrom) t.From();
            tween = t;
        }
    }
}
