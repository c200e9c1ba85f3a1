/*
 * Spawns planes the same way as EnemySpawner, then parents each one to a pooled ParallelGround
 * instance while keeping its world position, so the plane moves with that ground.
 */
using UnityEngine;

public class GroundEnemySpawner : EnemySpawner
{
	public ParallelGround groundPrefab;

	protected override Airplane InitPlaneAtIndex(int index, bool hasBigReward)
	{
		Airplane plane = base.InitPlaneAtIndex(index, hasBigReward);
		if (plane)
		{
			ParallelGround ground = groundPrefab.GetPooledInstance<ParallelGround>();
			plane.transform.SetParent(ground.transform, true);
		}
		return plane;
	}
}
