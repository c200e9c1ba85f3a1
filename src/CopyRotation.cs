/*
 * Copies target's z rotation each physics step onto the bone named by boneName in this object's
 * SkeletonAnimator, or onto the whole transform when no such bone was found at Start.
 */
using UnityEngine;
using Spine;
using Spine.Unity;
using Animation = Spine.Animation;

public class CopyRotation : MonoBehaviour {
    public Transform target;

    [SpineBone(dataField:"skeletonAnimator")]
    public string boneName;
    private Bone targetBone;
    SkeletonAnimator skeletonAnimator;
    void Start() {
        if(boneName != null) {
            skeletonAnimator = GetComponent<SkeletonAnimator>();
            if (skeletonAnimator != null)
            {
                targetBone = skeletonAnimator.Skeleton.FindBone(boneName);
            }
        }
    }

    void FixedUpdate() {
        if(targetBone != null) {
            skeletonAnimator.skeleton.UpdateWorldTransform();
            // A bone's rotation is local, so the parent's world rotation is subtracted from
            // target's world z angle: 90 and 30 give 60.
            targetBone.rotation = target.rotation.eulerAngles.z - targetBone.parent.WorldRotationX;
            targetBone.UpdateWorldTransform();
        } else {
            transform.rotation = target.rotation;
        }
    }
}
