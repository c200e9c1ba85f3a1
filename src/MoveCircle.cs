/*
 * Orbits this object around its parent's position about the z axis at speed degrees per second.
 */
using UnityEngine;

public class MoveCircle : MonoBehaviour {

	public float speed;

	void FixedUpdate () {
		Transform p = transform.parent;
		if(p != null) {
			transform.RotateAround (p.position, Vector3.forward, speed * Time.deltaTime);
		}
	}
}
