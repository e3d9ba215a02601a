// Stand-in for DOTween's enums and callback delegate (DG.Tweening.Ease, LoopType, RotateMode, TweenCallback).
namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { OutQuad, Linear, InOutQuad }

    public enum LoopType { Restart, Yoyo }

    public enum RotateMode { Fast, FastBeyond360 }
}
