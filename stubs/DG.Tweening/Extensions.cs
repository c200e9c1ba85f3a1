// Stand-in for DOTween (DG.Tweening): the shortcut, setting and control extension methods the game calls.
using UnityEngine;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => DOTween.Add(new MoveTween(target, false, endValue, duration, AxisConstraint.None, snapping));

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
            => DOTween.Add(new MoveTween(target, false, new Vector3(0, endValue, 0), duration, AxisConstraint.Y, snapping));

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => DOTween.Add(new MoveTween(target, true, endValue, duration, AxisConstraint.None, snapping));

        /// <summary>
        /// Unlike DOTween's DOPath, this has no trailing gizmo colour parameter.
        /// </summary>
        public static TweenerCore<Vector3, Path, PathOptions> DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10)
            => DOTween.Add(new PathTween(target, false, new Path(pathType, path, resolution), duration, pathMode));

        public static TweenerCore<Vector3, Path, PathOptions> DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10)
            => DOTween.Add(new PathTween(target, true, new Path(pathType, path, resolution), duration, pathMode));

        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
            => DOTween.Add(new ShakeTween(target, duration, strength, vibrato, randomness, fadeOut) { snap = snapping });

        // These act on every tween of the component's transform and return how many they affected.
        public static int DOComplete(this Component target, bool withCallbacks = false) => DOTween.ForTarget(target, t => t.DoComplete(withCallbacks));

        /// <summary>
        /// DOPause, DOComplete and DOPlay match tweens by the component's transform, so calling
        /// them on any component of an object reaches its transform tweens. DOTween instead affects
        /// only tweens whose target is that very component.
        /// </summary>
        public static int DOPause(this Component target) => DOTween.ForTarget(target, t => t.DoPause());

        public static int DOPlay(this Component target) => DOTween.ForTarget(target, t => t.DoPlay());
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

        public static T OnWaypointChange<T>(this T t, TweenCallback<int> action) where T : Tween { t.onWaypointChange = action; return t; }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }

        // loops: -1 repeats for ever.
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }

        public static T SetSpeedBased<T>(this T t, bool isSpeedBased) where T : Tween { t.speedBased = isSpeedBased; return t; }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }

        /// <summary>
        /// DOTween's SetOptions for paths also takes lockPosition and lockRotation axis
        /// constraints; this one sets only closePath.
        /// </summary>
        public static TweenerCore<Vector3, Path, PathOptions> SetOptions(this TweenerCore<Vector3, Path, PathOptions> t, bool closePath)
        {
            t.plugOptions.isClosedPath = closePath;
            return t;
        }

        public static TweenerCore<Vector3, Path, PathOptions> SetLookAt(this TweenerCore<Vector3, Path, PathOptions> t, Vector3 lookAtPosition, Vector3? forwardDirection = null, Vector3? up = null)
        {
            t.plugOptions.lookAtPosition = lookAtPosition;
            return Look(t, OrientType.LookAtPosition, forwardDirection, up);
        }

        public static TweenerCore<Vector3, Path, PathOptions> SetLookAt(this TweenerCore<Vector3, Path, PathOptions> t, Transform lookAtTransform, Vector3? forwardDirection = null, Vector3? up = null)
        {
            t.plugOptions.lookAtTransform = lookAtTransform;
            return Look(t, OrientType.LookAtTransform, forwardDirection, up);
        }

        // lookAhead: how far ahead along the path to look, as a fraction of its length.
        public static TweenerCore<Vector3, Path, PathOptions> SetLookAt(this TweenerCore<Vector3, Path, PathOptions> t, float lookAhead, Vector3? forwardDirection = null, Vector3? up = null)
        {
            t.plugOptions.lookAhead = lookAhead;
            return Look(t, OrientType.ToPath, forwardDirection, up);
        }

        static TweenerCore<Vector3, Path, PathOptions> Look(TweenerCore<Vector3, Path, PathOptions> t, OrientType type, Vector3? forward, Vector3? up)
        {
            t.plugOptions.orientType = type;
            t.plugOptions.forward = forward ?? Vector3.forward;
            t.plugOptions.up = up ?? Vector3.up;
            return t;
        }
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween { t.DoPlay(); return t; }

        public static T Pause<T>(this T t) where T : Tween { t.DoPause(); return t; }

        public static void Restart(this Tween t, bool includeDelay = true, float changeDelayTo = -1) => t.DoRestart(includeDelay, changeDelayTo);
    }
}
