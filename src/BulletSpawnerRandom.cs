/*
 * Adds random spread to each bullet the base spawner builds: an extra turn within ±rotationZDelta,
 * a position shift within ±positionDelta, and a random MoveForward speed between bulletMinSpeed
 * and bulletMaxSpeed.
 */
using UnityEngine;

public class BulletSpawnerRandom : BulletSpawner {
    public float bulletMinSpeed = 0f;
    public float bulletMaxSpeed = 6f;
    public float rotationZDelta = 5f;
    public Vector2 positionDelta = Vector2.zero;

    public override Bullet BulletAtIndex (int i, bool present = false) {
        var bullet = base.BulletAtIndex(i);

        // Multiplying the rotation applies the jitter on top of the fan angle.
        bullet.transform.rotation *= Quaternion.Euler(0,0, Random.Range(-rotationZDelta, rotationZDelta));
        bullet.transform.position += new Vector3(Random.Range(-positionDelta.x, positionDelta.x), Random.Range(-positionDelta.y, positionDelta.y), 0);
        var moveFoward = bullet.GetComponent<MoveForward>();
        if (moveFoward != null)
        {
            moveFoward.speed = Random.Range(bulletMaxSpeed, bulletMinSpeed);
        }

        return bullet;
    }
}
