/*
 * Aims one lightning bolt at each of the nearest visible planes on the opposing side. Index 0
 * rebuilds the target list and later indices reuse it, so index 0 must come first in each volley.
 * Indices past the list, or any index when no plane qualifies, return null.
 */
using System.Collections.Generic;
using UnityEngine;

public class LightningBulletSpawner : BulletSpawner
{
	public Material[] materials;
	public List<Airplane> targets = new List<Airplane>();

	public override Bullet BulletAtIndex (int i, bool present = false)
	{
		// Each volley strikes the nearest visible planes of the other side, one bolt per target.
		if (i == 0) {
			targets = new List<Airplane>();
			// Spawners of player type look for planes tagged Enemy, and all others look for planes
			// tagged Player.
			GameObject[] found = GameObject.FindGameObjectsWithTag(airplaneType == AirplaneType.Player ? "Enemy" : "Player");
			foreach (GameObject o in found) {
				Airplane plane = o.GetComponent<Airplane>();
				if (plane == null || !plane.isVisible())
					continue;
				// Nearest first; planes at the same distance keep their order.
				float distance = (plane.transform.position - transform.position).sqrMagnitude;
				int at = targets.Count;
				while (at > 0 && (targets[at - 1].transform.position - transform.position).sqrMagnitude > distance)
					at--;
				targets.Insert(at, plane);
			}
			if (targets.Count > bulletLevel)
				targets.RemoveRange(bulletLevel, targets.Count - bulletLevel);
		}
		if (targets.Count == 0 || (i != 0 && i >= targets.Count))
			return null;

		var b = base.BulletAtIndex(i, present);
		// The bolts share a total of bulletDamage × bulletLevel: at level 3, each of two bolts
		// gets 3/2 of bulletDamage and each of three gets bulletDamage.
		b.bulletDamage = bulletDamage * bulletLevel / Mathf.Min(targets.Count, bulletLevel);
		if (b is LightningBullet)
			(b as LightningBullet).target = targets[i];

		if (b is LaserBullet) {
			LaserBullet laser = b as LaserBullet;
			// Materials cycle by index, so with two materials the bolts alternate between them.
			laser.lineRenderer.material = materials [i % materials.Length];
			return laser;
		}
		return b;
	}
}
