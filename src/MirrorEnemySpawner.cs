/*
 * Turns an EnemySpawner wave into mirrored pairs: each configured enemy spawns twice, and the
 * second of each pair flies the path flipped by mirrorType. Spawn rewrites the offsets and delays
 * for the doubled count before calling the base spawn. MoveAlongPath then sets pathFlip by index.
 * With mirrorType None, spawning behaves like the base spawner, but ActualEnemyTotal still reports
 * twice enemyTotal.
 */
using UnityEngine;

public class MirrorEnemySpawner : EnemySpawner
{
	public TweenPathFlip mirrorType;

	TweenPathFlip originalPathFlip;

	public override void Spawn(int level)
	{
		if (mirrorType == TweenPathFlip.None)
		{
			base.Spawn(level);
			return;
		}

		// Kept so that even indices can restore the configured flip.
		originalPathFlip = pathFlip;
		Vector3[] newPositionOffsets = new Vector3[ActualEnemyTotal()];
		for (int i = 0; i < newPositionOffsets.Length; ++i)
		{
			// Both members of a pair share an offset. For example, 3 offsets and 8 enemies give
			// 0,0,1,1,2,2, then zero, zero.
			newPositionOffsets[i] = (i / 2) < positionOffsets.Length ? positionOffsets[i / 2] : Vector3.zero;
		}

		// The configured arrays are replaced on this instance, not on the prefab it was
		// instantiated from.
		positionOffsets = newPositionOffsets;

		// The gap between pair members is 0, and the odd slots take the configured delays,
		// repeating the last one. Delays [1,2] with 6 enemies become [0,1,0,2,0].
		float[] newEnemiesDeltaTime = new float[ActualEnemyTotal() - 1];
		for (int i = 0; i < newEnemiesDeltaTime.Length; ++i)
		{
			if (i % 2 == 0)
			{
				newEnemiesDeltaTime[i] = 0;
			}
			else
			{
				int index = i / 2;
				if (index < enemiesDeltaTime.Length)
				{
					newEnemiesDeltaTime[i] = enemiesDeltaTime[index];
				}
				else
				{
					newEnemiesDeltaTime[i] = enemiesDeltaTime[enemiesDeltaTime.Length - 1];
				}
			}
		}

		enemiesDeltaTime = newEnemiesDeltaTime;

		base.Spawn(level);
	}

	protected override DG.Tweening.Core.TweenerCore<Vector3, DG.Tweening.Plugins.Core.PathCore.Path, DG.Tweening.Plugins.Options.PathOptions> MoveAlongPath(Airplane plane, int index)
	{
		if (mirrorType == TweenPathFlip.None)
		{
			return base.MoveAlongPath(plane, index);
		}

		// Even indices restore the configured flip, and odd indices apply mirrorType.
		if (index % 2 == 0)
		{
			pathFlip = originalPathFlip;
		}
		else
		{
			switch (mirrorType)
			{
				case TweenPathFlip.None:
					break;
				case TweenPathFlip.FlipHorizontal:
					pathFlip = TweenPathFlip.FlipHorizontal;
					break;
				case TweenPathFlip.FlipVertical:
					pathFlip = TweenPathFlip.FlipVertical;
					break;
				case TweenPathFlip.FlipBoth:
					pathFlip = TweenPathFlip.FlipBoth;
					break;
				default:
					break;
			}
		}

		return base.MoveAlongPath(plane, index);
	}

	public override int ActualEnemyTotal()
	{
		return enemyTotal * 2;
	}
}
