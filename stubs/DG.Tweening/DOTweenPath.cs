// Stand-in for DOTween Pro (DG.Tweening): the DOTweenPath component, kept as the path data the spawners build tweens from.
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening.Core
{
    public abstract class ABSAnimationComponent : MonoBehaviour { }
}

namespace DG.Tweening
{
    /// <summary>
    /// Only holds the path settings; unlike DOTween Pro's component, it never builds or plays a
    /// tween itself.
    /// </summary>
    public class DOTweenPath : ABSAnimationComponent
    {
        public float duration = 1;
        public Ease easeType = Ease.OutQuad;
        public int loops = 1;
        public LoopType loopType;
        public bool autoKill = true, isSpeedBased, isLocal, isClosedPath;
        public PathType pathType;
        public int pathResolution = 10;
        public OrientType orientType;
        public Transform lookAtTransform;
        public Vector3 lookAtPosition;
        public float lookAhead = 0.01f;
        public Vector3 forwardDirection = Vector3.forward, upDirection = Vector3.up;
        public List<Vector3> wps = new List<Vector3>();
    }
}
