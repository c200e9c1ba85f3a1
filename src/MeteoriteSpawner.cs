/*
 * Launches pooled meteorites along a DOTweenPath at random intervals for as long as this object
 * exists. Each meteorite gets a random prefab, a scale, an offset, and health scaled by level and
 * difficulty. It is returned to its pool when its path tween completes.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class MeteoriteSpawner : MonoBehaviour
{
	public event OnAirplaneKilled onEnemyKilled;

	public DOTweenPath tweenPath;

	public Airplane[] meteorites;

	public Vector3[] positionOffsets;

	public float minDeltaTime = 0.5f;

	public float maxDeltaTime = 1.0f;

	public float minY = 3f;

	public float maxY = 4f;

	public void Spawner()
	{
		StartCoroutine(SpawnMeteorite());
	}

	IEnumerator SpawnMeteorite()
	{
		// A destroyed GameObject tests false, which ends the loop.
		while (gameObject)
		{
			int randomIndex = UnityEngine.Random.Range(0, meteorites.Length);
			Airplane meteorite = meteorites[randomIndex].GetPooledInstance<Airplane>();

			int level = PlayerPrefsManager.selectedLevel;
			int diff = PlayerPrefsManager.selectedLevelDifficulty*5;
			// Scales the prefab's base health, so reused instances do not compound. For example,
			// base 100, delta 0.1, level 2 and difficulty 1 give an exponent of 7, and the result
			// is about 194.9.
			meteorite.maxHealthPoint = meteorites[randomIndex].maxHealthPoint * Mathf.Pow(1f + meteorite.healthPointDelta, level + diff);

			// This is the int overload, so the size is 1 or 2, never 3.
			float size = UnityEngine.Random.Range(1, 3);
			meteorite.transform.localScale = new Vector3(size, size, size);

			float deltaTime = UnityEngine.Random.Range(minDeltaTime, maxDeltaTime);

			float yOffset = UnityEngine.Random.Range(minY, maxY);

			randomIndex = UnityEngine.Random.Range(0, positionOffsets.Length);
			Vector3 positionOffset = positionOffsets[randomIndex];
			positionOffset += new Vector3(0, yOffset, 0);

			// Copies the waypoints, because SetupMeteorite shifts the array in place.
			Vector3[] path = tweenPath.wps.ToArray();

			SetupMeteorite(meteorite, path, positionOffset	);

			yield return new WaitForSeconds(deltaTime);
		}
	}

	void SetupMeteorite(Airplane meteorite, Vector3[] path, Vector3 positionOffset)
	{
		meteorite.tag = "Enemy";
		meteorite.onDied += OnEnemyDied;


		for (int ii = 0; ii < path.Length; ii++)
		{
			Vector3 pos = path[ii];
			pos += positionOffset;
			path[ii] = pos;
		}
		meteorite.transform.position = path[0];

		// The tween settings come from the DOTweenPath component, with the path laid out in
		// TopDown2D mode. Completion returns the meteorite to its pool.
		meteorite.transform.DOPath(path, tweenPath.duration, tweenPath.pathType, PathMode.TopDown2D, tweenPath.pathResolution)
			.SetSpeedBased(tweenPath.isSpeedBased)
			.SetOptions(tweenPath.isClosedPath)
			.SetAutoKill(tweenPath.autoKill)
			.SetEase(tweenPath.easeType)
			.SetLoops(tweenPath.loops, tweenPath.loopType)
			.OnComplete(() => OnCompleteTween(meteorite))
			.Play();
	}

	public void OnCompleteTween(Airplane plane)
	{
		plane.ReturnToPool();
	}

	public virtual void OnEnemyDied(Airplane plane)
	{
		plane.onDied -= OnEnemyDied;
	}
}
