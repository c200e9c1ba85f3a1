// Stand-in for DOTween (DG.Tweening): the enums and callback delegates the game names.
namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);

    // Unset means the default ease (OutQuad).
    public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic, InBack, OutBack }
    public enum LoopType { Restart, Yoyo, Incremental }
    public enum PathType { Linear, CatmullRom }
    public enum PathMode { Ignore, Full3D, TopDown2D, Sidescroller2D }
    public enum AxisConstraint { None = 0, X = 2, Y = 4, Z = 8, W = 16 }
    public enum AutoPlay { None, AutoPlaySequences, AutoPlayTweeners, All }

    static class EaseCurve
    {
        const float B = 1.70158f;

        /// <summary>
        /// Only the eases listed above are evaluated. DOTween's own Ease also has quart, quint,
        /// expo, circ, elastic, bounce, flash and custom-curve values, which are absent here.
        /// </summary>
        internal static float Eval(Ease e, float t)
        {
            switch (e)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1 - System.MathF.Cos(t * System.MathF.PI / 2);
                case Ease.OutSine: return System.MathF.Sin(t * System.MathF.PI / 2);
                case Ease.InOutSine: return (1 - System.MathF.Cos(t * System.MathF.PI)) / 2;
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1 - (1 - t) * (1 - t) * (1 - t);
                case Ease.InOutCubic: return t < 0.5f ? 4 * t * t * t : 1 - 4 * (1 - t) * (1 - t) * (1 - t);
                case Ease.InBack: return t * t * ((B + 1) * t - B);
                case Ease.OutBack: t -= 1; return 1 + t * t * ((B + 1) * t + B);
                default: return t * (2 - t); // OutQuad, also for Unset
            }
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    public enum OrientType { None, ToPath, LookAtTransform, LookAtPosition }
}
