// Stand-in for the Spine Unity runtime (Spine.Unity): renderer components that hold a skeleton; nothing is drawn.
using UnityEngine;

namespace Spine.Unity
{
    // The skeleton data asset: here the host builds the bones of a template skeleton.
    public class SkeletonDataAsset : ScriptableObject
    {
        public Skeleton skeleton = new Skeleton();
    }

    public class SkeletonRenderer : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        // Not copied by Instantiate: each live renderer builds its own from the data asset on Awake.
        public Skeleton skeleton;
        public Skeleton Skeleton => skeleton;

        protected virtual void Awake()
        {
            if (skeleton == null)
                skeleton = skeletonDataAsset != null ? skeletonDataAsset.skeleton.Copy() : new Skeleton();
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
