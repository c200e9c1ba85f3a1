// Stand-in for the Spine Unity runtime (Spine.Unity): renderer components that hold a skeleton; nothing is drawn.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonRenderer : MonoBehaviour
    {
        // Set up by the host on the original; each live instance builds its own copy on Awake, as the runtime
        // builds one per renderer from the skeleton data.
        public Skeleton skeleton;
        public Skeleton Skeleton => skeleton;

        protected virtual void Awake()
        {
            skeleton = skeleton == null ? new Skeleton() : skeleton.Copy();
        }
    }

    public class SkeletonAnimator : SkeletonRenderer { }

    public static class SkeletonExtensions
    {
        public static void SetPosition(this Bone bone, Vector3 position)
        {
            bone.x = position.x;
            bone.y = position.y;
        }
    }

    public abstract class SpineAttributeBase : PropertyAttribute
    {
        public string dataField = "";
        public string startsWith = "";
        public bool includeNone = true;
        public bool fallbackToTextField;
    }

    public class SpineBone : SpineAttributeBase
    {
        public SpineBone(string startsWith = "", bool includeNone = true, string dataField = "", bool fallbackToTextField = false)
        {
            this.startsWith = startsWith;
            this.includeNone = includeNone;
            this.dataField = dataField;
            this.fallbackToTextField = fallbackToTextField;
        }
    }
}
