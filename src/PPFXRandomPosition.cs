/*
 * Picks a random amplitude and frequency once, then each frame shifts the object along its local x
 * and/or y axis by a sine of game time.
 */
using UnityEngine;

public class PPFXRandomPosition : MonoBehaviour {

public Vector2 amplitude;
public Vector2 turbulence;

public bool xAxis;
public bool yAxis;

Transform target;
float amp, turb;

void Start () {

amp = Random.Range (amplitude.x, amplitude.y);
turb = Random.Range (turbulence.x, turbulence.y);

target = transform;

}

void Update () {

// Translate moves by this amount each frame rather than setting a position.
if (xAxis) transform.Translate (Vector3.right * Mathf.Sin (turb * Time.time) * amp);
if (yAxis) transform.Translate (Vector3.up * Mathf.Sin (turb * Time.time) * amp);

transform.LookAt (target.transform.position);

}

}
