/*
 * Points this object, or a named Spine bone, at a target found during physics steps. When no
 * active target is held, it searches either by targetTag or, with findNeareast, for the nearest
 * "Enemy" object that passes isVisible. With no target it snaps back to the rotation recorded at
 * Start.
 */
using UnityEngine;
using Spine.Unity;
using Spine;
using Animation = Spine.Animation;

public class LookAtTarget : MonoBehaviour {

	public string targetTag;

	Transform target;

	public float speed = -1f;
	Quaternion originRotation;

	[SpineBone(dataField:"skeletonAnimator")]
	public string boneName;
	public Bone targetBone;
	
	public bool findNeareast = false;
	
	void Start() {
		originRotation = transform.rotation;
		if(boneName != null) {
			SkeletonAnimator skeletonAnimator = GetComponent<SkeletonAnimator>();
			if(skeletonAnimator != null) {
				targetBone = skeletonAnimator.Skeleton.FindBone(boneName);
			}
		}
	}
	
	void FixedUpdate() {
		if(target == null || !target.gameObject.activeSelf) {
			GameObject tg = null;
			if(findNeareast) {
				
				GameObject[] targets = GameObject.FindGameObjectsWithTag("Enemy");
				float minSqrDist = Mathf.Infinity;
				foreach (var t in targets)
				{
					if(!t.transform.position.isVisible()) continue;
				
					float sqrDist = (t.transform.position - transform.position).sqrMagnitude;
					if (sqrDist < minSqrDist)
					{
						minSqrDist = sqrDist;
						tg = t;
					}
				}
			} else {
				tg = GameObject.FindGameObjectWithTag(targetTag);
			}
			if(tg != null && tg.transform.position.isVisible()) {
				target = tg.gameObject.transform;
			}
		}
		
		if(target == null || !target.gameObject.activeSelf) {
			transform.rotation = originRotation;
			return;
		}
		
		Vector2 fromTo = target.gameObject.transform.position - transform.position;
		float angle = Mathf.Atan2(fromTo.y, fromTo.x) * Mathf.Rad2Deg;
		// Atan2 measures from the x axis, and subtracting 90 makes local up face the target: a
		// target straight above gives 90, then 0.
		angle -= 90;

		// A found bone is positioned at the target's point in this transform's local space instead
		// of rotating. Otherwise a speed above zero turns smoothly, and the default of -1 snaps.
		if(targetBone != null) {
			Vector3 t = transform.InverseTransformPoint(target.position);
			targetBone.SetPosition(t);
		} else if(speed > 0) {
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.AngleAxis(angle, Vector3.forward), Time.deltaTime * speed);
		} else {
			transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
		}
	}
}
