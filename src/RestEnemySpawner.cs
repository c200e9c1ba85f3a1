/*
 * Enemy spawner whose planes stop at chosen waypoints. It wraps the base path tween with a
 * waypoint callback. At any index listed in restPoints it pauses the plane's tweens, makes it
 * fire, and resumes after restTime seconds. SetUpPlane only subscribes the died and killed
 * handlers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;


public class RestEnemySpawner : EnemySpawner {
	/// <summary>
	/// Must be sorted ascending, since lookup uses BinarySearch; e.g. {1, 4}.
	/// </summary>
	public int[] restPoints;
	public float restTime;
	protected override void SetUpPlane(Airplane plane, int index) {
		plane.onDied += OnEnemyDied;
		plane.onKilled += OnEnemyKilled;
	}

	protected override TweenerCore<Vector3, Path, PathOptions> MoveAlongPath(Airplane plane, int index) {
		TweenerCore<Vector3, Path, PathOptions> tween = base.MoveAlongPath(plane, index);
		// The base tween may be null; then no callback is added.
		tween?.OnWaypointChange(point => {
			OnWaypointTweenChange(point, plane, index);
		});
		return tween;
	}

	private void OnWaypointTweenChange (int point, Airplane plane, int index) {
		if (restPoints.Length <= 0) {
			return;
		}
		if (System.Array.BinarySearch(restPoints, point) >= 0) {
			StartCoroutine(Rest(plane));
		}
	}

	private IEnumerator Rest(Airplane plane) {
		// DOPause stops every tween on the transform; the wait uses scaled time.
		plane.transform.DOPause();
		plane.Fire();
		yield return new WaitForSeconds(restTime);
		plane.transform.DOPlay();
	}
}
