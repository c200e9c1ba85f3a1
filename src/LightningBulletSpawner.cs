using UnityEngine;

public class LightningBulletSpawner : BulletSpawner
{
	public Material[] materials;

	public override Bullet BulletAtIndex (int i, bool present = false)
	{
		if (i != 0 && i >= targets.Count)
			return null;

		var b = base.BulletAtIndex(i, present);
		// Spreads bulletDamage × bulletLevel over min(targets, level) bullets. For example, 10 × 3
		// over 2 targets gives 15 each.
		b.bulletDamage = bulletDamage * bulletLevel / Mathf.Min(targets.Count, bulletLevel);

		if (b is LaserBullet) {
			LaserBullet laser = b as LaserBullet;
			laser.lineRenderer.material = materials [i % materials.Length];
			return laser;
		}
		return b;
	}
}
