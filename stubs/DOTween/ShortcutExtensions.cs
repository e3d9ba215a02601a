// Stand-in for DOTween's shortcut and settings extensions (ShortcutExtensions, DOTweenModuleUI.DOFade, TweenSettingsExtensions).
using UnityEngine;
using UnityEngine.UI;
using V4 = System.Numerics.Vector4;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>
        /// This stub's move, scale and fade shortcuts take no snapping argument, unlike DOTween's,
        /// whose optional snapping flag rounds the tweened values to whole numbers.
        /// </summary>
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, () => Tween.V(target.localPosition), v => target.localPosition = Tween.V3(v),
                Tween.V(endValue), duration);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, () => new V4(target.localPosition.x, 0f, 0f, 0f),
                v => { Vector3 p = target.localPosition; p.x = v.X; target.localPosition = p; },
                new V4(endValue, 0f, 0f, 0f), duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, () => new V4(target.localPosition.y, 0f, 0f, 0f),
                v => { Vector3 p = target.localPosition; p.y = v.X; target.localPosition = p; },
                new V4(endValue, 0f, 0f, 0f), duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, () => Tween.V(target.localScale), v => target.localScale = Tween.V3(v),
                Tween.V(endValue), duration);
        }

        /// <summary>
        /// Tweens the euler angles. Fast takes the shorter way round on each axis (so a full turn of -360 does not move,
        /// as in DOTween); FastBeyond360 goes all the way to the given angles (so -360 is a full turn).
        /// </summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
        {
            V4 given = Tween.V(endValue);
            return new Tweener(target, () => Tween.V(target.localEulerAngles), v => target.localEulerAngles = Tween.V3(v),
                given, duration, mode == RotateMode.FastBeyond360 ? null
                    : s => new V4(s.X + Shortest(given.X - s.X), s.Y + Shortest(given.Y - s.Y), s.Z + Shortest(given.Z - s.Z), 0f));
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return new Tweener(target, () => new V4(target.color.a, 0f, 0f, 0f),
                v => { Color c = target.color; c.a = v.X; target.color = c; },
                new V4(endValue, 0f, 0f, 0f), duration);
        }

        /// <summary>Kills every tween whose target is this component; returns how many.</summary>
        public static int DOKill(this Component target)
        {
            // This stub has no complete argument, unlike DOTween's DOKill, whose optional complete
            // flag sends each tween to its end before killing it.
            return Tween.KillTargetTweens(target);
        }

        private static float Shortest(float delta)
        {
            delta %= 360f;
            if (delta > 180f) delta -= 360f;
            else if (delta < -180f) delta += 360f;
            return delta;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (t != null) t.loops = loops == 0 ? 1 : loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t != null) { t.loops = loops == 0 ? 1 : loops; t.loopType = loopType; }
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null) t.SetDelayValue(delay);
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null) t.ease = ease;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onComplete = action;
            return t;
        }

        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onStepComplete = action;
            return t;
        }

        /// <summary>The target jumps to the tween's end value at once and tweens back to where it was.</summary>
        public static T From<T>(this T t) where T : Tweener
        {
            if (t != null) t.MakeFrom();
            return t;
        }
    }
}
