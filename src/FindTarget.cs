/*
 * Moves this object along its local up axis at speed units per second each physics step while
 * steering toward an Airplane found by targetTag. With findTilDie it searches again whenever the
 * target is missing or not visible, and turns toward the target's current position. Otherwise it
 * stops searching once a visible target has been followed. It then steers to the position recorded
 * when the target was found and drops the target within one unit of that position.
 */
using UnityEngine;

public class FindTarget : MonoBehaviour {

	private bool hasFound;
	private Vector3 targetPos;
	
	public string targetTag;
	public float speed = 5f;
	public bool findTilDie = true;
	
	public Airplane target;

    void FixedUpdate() {
		if(!target || !target.isVisible()) {
			// find
			if(targetTag.Length > 0) {
			if(findTilDie || !hasFound) {
				GameObject tg = GameObject.FindGameObjectWithTag(targetTag);
				if(tg != null) {
					target = tg.GetComponent<Airplane>();
					targetPos = target.transform.position;
				}
			}
			}
		}
		
		if(target && target.isVisible()) {
			if(findTilDie) {
				Quaternion targetRotation = Quaternion.LookRotation(transform.position - target.transform.position, Vector3.forward);
				targetRotation.x = 0;
				targetRotation.y = 0;
				transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * speed);
			} else {
				hasFound = true;
				
				if((transform.position - targetPos).sqrMagnitude > 1f) {
					Quaternion targetRotation = Quaternion.LookRotation(transform.position - targetPos, Vector3.forward);
					targetRotation.x = 0;
					targetRotation.y = 0;
					transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * speed);
				} else {
					target = null;
				}
			}
		}

		transform.Translate(Vector3.up * Time.deltaTime * speed);
	}
	
	void OnEnable() {
		target = null;
		hasFound = false;
	}
}
