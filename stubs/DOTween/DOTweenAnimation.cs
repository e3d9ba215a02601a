// Stand-in for DOTween Pro's DOTweenAnimation component (DG.Tweening.DOTweenAnimation).
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// A tween set up by fields (prefab values) on its own transform or Graphic. The tween is built at Start, or on
    /// the first DORestart/DOPlay/DOPlayForward call before that; autoPlay plays it at Start. A tween that was killed
    /// (autoKill, DOKill on the transform) is built again by the next DORestart/DOPlay.
    /// </summary>
    public class DOTweenAnimation : MonoBehaviour
    {
        public enum AnimationType { None, Move, LocalMove, Rotate, LocalRotate, Scale, Fade, Color }

        public string id = "";
        public AnimationType animationType = AnimationType.None;
        public float duration = 1f;
        public float delay;
        public int loops = 1;
        public LoopType loopType = LoopType.Restart;
        public Ease easeType = Ease.OutQuad;
        public float endValueFloat;
        public Vector3 endValueV3;
        public Color endValueColor = new Color(1f, 1f, 1f, 1f);
        public bool isFrom;
        public bool autoPlay = true;
        public bool autoKill;

        // A plain private field: not copied by Instantiate, as Unity does not serialise it.
        [System.NonSerialized] private Tween built;

        public Tween tween { get { return built; } private set { built = value; } }

        private void Start()
        {
            if (tween != null && tween.active) return;   // already built by an early DORestart/DOPlay
            Build();
            if (tween != null && autoPlay) tween.Play();
        }

        private void OnDestroy()
        {
            if (tween != null) tween.Kill();
        }

        public void DOPlay()
        {
            if (Ensure()) tween.Play();
        }

        public void DOPause()
        {
            if (tween != null) tween.Pause();
        }

        public void DOPlayForward()
        {
            if (Ensure()) tween.PlayForward();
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

        /// <summary>Restarts from the beginning, delay included. fromHere only matters to relative tweens, which this stand-in lacks.</summary>
        public void DORestart(bool fromHere)
        {
            if (Ensure()) tween.Restart();
        }

        public void DORewind()
        {
            if (tween != null) tween.Rewind();
        }

        public void DOComplete()
        {
            if (tween != null) tween.Complete();
        }

        private bool Ensure()
        {
            if (tween == null || !tween.active) Build();
            return tween != null;
        }

        // Builds the tween paused; From() jumps to the from value at once, as DOTween does when the tween is created.
        private void Build()
        {
            tween = null;
            Transform tr = transform;
            Tweener t = null;
            switch (animationType)
            {
                case AnimationType.Move:
                case AnimationType.LocalMove:
                    t = tr.DOLocalMove(endValueV3, duration);
                    break;
                case AnimationType.Rotate:
                case AnimationType.LocalRotate:
                    t = tr.DORotate(endValueV3, duration, RotateMode.Fast);
                    break;
                case AnimationType.Scale:
                    bool zero = endValueV3.x == 0f && endValueV3.y == 0f && endValueV3.z == 0f;
                    t = tr.DOScale(zero ? Vector3.one * endValueFloat : endValueV3, duration);
                    break;
                case AnimationType.Fade:
                case AnimationType.Color:
                    Graphic g = GetComponent<Graphic>();
                    if (g == null) return;
                    t = animationType == AnimationType.Fade
                        ? ShortcutExtensions.FadeGraphic(g, endValueFloat, duration)
                        : ShortcutExtensions.ColorGraphic(g, endValueColor, duration);
                    break;
                default:
                    return;
            }
            t.Pause();
            t.autoKill = autoKill;
            t.SetId(id).SetDelay(delay).SetLoops(loops, loopType).SetEase(easeType);
            if (isFrom) t.From();
            tween = t;
        }
    }
}
