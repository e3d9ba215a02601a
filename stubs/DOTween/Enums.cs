// Stand-in for DOTween's enums and callback delegate (DG.Tweening.Ease, LoopType, RotateMode, TweenCallback).
namespace DG.Tweening
{
    public delegate void TweenCallback();

    // Unset falls back to DOTween's default ease, OutQuad.
    public enum Ease
    {
        Unset, Linear,
        InSine, OutSine, InOutSine,
        InQuad, OutQuad, InOutQuad,
        InCubic, OutCubic, InOutCubic,
        InBack, OutBack, InOutBack
    }

    public enum LoopType { Restart, Yoyo, Incremental }

    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }
}
