using UnityEngine;

/// <summary>
/// Accelerates along local up from a slow start; speed here is the ramp-up time in seconds, not a
/// speed.
/// </summary>
public class MoveFastForward : MonoBehaviour {
    
    public float speed = 3;

	float currentLerpTime;
	float initialLerpTime = 0.1f;

	void OnEnable() {
		currentLerpTime = initialLerpTime;
	}

	protected void FixedUpdate() {
		currentLerpTime += Time.deltaTime;
		if(currentLerpTime > speed) {
			currentLerpTime = speed;
		}
		
		// Scaling by timeScale holds the ramp at zero while paused; the ramp time itself is kept.
		float scaledLerpTime = currentLerpTime * Time.timeScale;
		
		float perc = scaledLerpTime/speed;
		// Squaring eases the motion in: halfway through the ramp it moves a quarter of the full
		// step.
		perc *= perc;
		
		transform.Translate(Vector3.up * perc);
	}
	
	void OnDisable() {
		currentLerpTime = 0f;
	}
}
