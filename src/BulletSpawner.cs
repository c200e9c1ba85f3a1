/*
 * Fires pooled bullets in timed volleys once Fire starts the BulletGenerate coroutine: after
 * `delay` it loops for as long as the spawner is active, firing only while the spawner is inside
 * the main camera's view. Each volley is concurrentBullet rounds, and each round is bulletLevel
 * bullets spread in a fan by BulletRotationAtIndex. BulletAtIndex pulls each bullet from the pool
 * and sets its damage, tags, target tag and laser or present-mode settings from airplaneType.
 * CeaseFire, which ReturnToPool also calls, hides the spawner, ends the loop and returns the
 * lasers parented under it.
 */
using System.Collections;
using UnityEngine;

public class BulletSpawner : PooledObject {
    public AirplaneType airplaneType;
    public Bullet bulletPrefab;
    public bool forceDirection = false;

    /// <summary>
    /// Seconds to wait after Fire before the first volley.
    /// </summary>
    public float delay;
    /// <summary>
    /// fireMinSpeed and fireMaxSpeed bound the random pause, in seconds, between volleys and
    /// between visibility checks while off screen.
    /// </summary>
    public float fireMaxSpeed = 2f;
    public float fireMinSpeed = 1f;

    /// <summary>
    /// Bullets per round, spread in a fan bulletDeltaEuler degrees apart.
    /// </summary>
    public int bulletLevel = 1;
    public float bulletDeltaEuler = 10f;
    /// <summary>
    /// Distance each bullet is pushed along its own up axis after it is turned, so a fan starts on
    /// a ring rather than at one point.
    /// </summary>
    public float distanceFromCenter = 0f;
    /// <summary>
    /// Rounds per volley, spaced concurrentBulletDelta seconds apart.
    /// </summary>
    public int concurrentBullet = 1;
    public float concurrentBulletDelta = 0.02f;
    public float bulletDamage = 30f;
    public Transform bulletPosition;
    public Animator gunAnimatior;
    public AudioClip fireSound;
    /// <summary>
    /// Lifetime given to non-laser bullets through SelfDestroy when firing in present mode.
    /// </summary>
    public float presentTime = 0.2f;

    private Coroutine bulletGenerateCoroutine;

    /// <summary>
    /// Hides the spawner first, then stops the loop and returns any bullets still parented under it
    /// (lasers are parented here); the search includes them although the spawner is now inactive.
    /// </summary>
    public virtual void CeaseFire () {
        gameObject.SetActive (false);
        if (bulletGenerateCoroutine != null)
        {
            StopCoroutine (bulletGenerateCoroutine);
            bulletGenerateCoroutine = null;
        }
        var bullets = gameObject.GetComponentsInChildren<Bullet> (true);
        foreach (var b in bullets)
        {
            b.ReturnToPool ();
        }
    }

    public virtual void Fire (bool present = false) {
        if (bulletPosition == null)
        {
            // Without an assigned muzzle, the spawner's own transform supplies the position and
            // base rotation.
            bulletPosition = gameObject.transform;
        }
        // Stopping the old loop first keeps a repeated Fire from running two loops at once.
        if (bulletGenerateCoroutine != null)
        {
            StopCoroutine (bulletGenerateCoroutine);
        }
        // The object is activated before StartCoroutine because Unity cannot start a coroutine on
        // an inactive object.
        gameObject.SetActive (true);
        bulletGenerateCoroutine = StartCoroutine (BulletGenerate (present));
    }

    IEnumerator BulletGenerate (bool present = false) {
        yield return new WaitForSeconds (delay);
        while (true) {
            
            // An off-screen spawner skips the volley but still waits the random pause before it
            // checks again.
            if (isVisible ()) {
                for (int i = 0; i < concurrentBullet; i++) {
                    for (int j = 0; j < bulletLevel; j++) {
                        // The animator trigger and the sound fire once per bullet, so a volley of
                        // 2 rounds with 3 bullets each triggers them 6 times.
                        if (gunAnimatior != null) {
                            gunAnimatior.SetTrigger ("fire");
                        }
                        if (fireSound != null) {
                            SoundManager.instance.PlaySingle (fireSound);
                        }
                        BulletAtIndex (j, present);
                    }
                    // The short gap comes only between rounds; after the last round the longer
                    // random pause follows.
                    if (i < concurrentBullet - 1)
                        yield return new WaitForSeconds (concurrentBulletDelta);
                }
                yield return new WaitForSeconds (Random.Range (fireMinSpeed, fireMaxSpeed));
            } else {
                yield return new WaitForSeconds (Random.Range (fireMinSpeed, fireMaxSpeed));
            }
            
        }
    }

    public virtual Bullet BulletAtIndex (int i, bool present = false) {
        // Only laser bullets are parented to this spawner, which lets CeaseFire find and return
        // them; this call gives other bullets no parent.
        var bullet = bulletPrefab.GetPooledInstance<Bullet> (bulletPosition.position, bulletPrefab.GetType () == typeof (LaserBullet) ? this.transform : null);
        // The bullet stays inactive while it is configured, so components that read settings in
        // OnEnable, such as LaserBullet's warning phase, see the final values when it is
        // reactivated below.
        bullet.gameObject.SetActive (false);
        bullet.bulletDamage = bulletDamage;
        var bulletRotation = BulletRotationAtIndex (i);

        bullet.transform.rotation = Quaternion.Euler(bulletRotation);
        // The offset follows the fan direction just set; the enemy forceDirection turn below comes
        // afterwards and does not move the bullet.
        bullet.transform.position += bullet.transform.up * distanceFromCenter;

        var laserWarn = false;
        switch (airplaneType) {
            case AirplaneType.Player:
                // The Hitable tag depends on the prefab's canHit; player bullets then have canHit
                // cleared.
                if (bullet.canHit)
                {
                    bullet.tag = "PlayerBulletHitable";
                }
                else
                {
                    bullet.tag = "PlayerBullet";
                }
                bullet.targetTag = "Enemy";
                bullet.canHit = false;
                var playerFindTarget = bullet.gameObject.GetComponent<FindTarget> ();
                if (playerFindTarget != null)
                {
                    playerFindTarget.targetTag = "Enemy";
                }
                laserWarn = false;
                break;

            case AirplaneType.Enemy:
            case AirplaneType.Boss:
                bullet.targetTag = "Player";
                if (bullet.canHit)
                {
                    bullet.tag = "EnemyBulletHitable";
                }
                else
                {
                    bullet.tag = "EnemyBullet";
                }
                // Points the bullet straight down (180 degrees about z), replacing its fan angle.
                if (forceDirection) {
                    bullet.transform.rotation = Quaternion.Euler(new Vector3(0,0,180));
                }

                var enemyFindTarget = bullet.gameObject.GetComponent<FindTarget> ();
                if (enemyFindTarget != null)
                {
                    enemyFindTarget.targetTag = "Player";
                }

                // Only enemy and boss lasers start with the thin warning phase.
                laserWarn = true;
                break;

            default:
                break;
        }
        if (bullet.GetType () == typeof (LaserBullet)) {
            LaserBullet laser = bullet as LaserBullet;
            laser.bulletPosition = bulletPosition;
            laser.warn = laserWarn;
        }

        bullet.gameObject.SetActive(true);

        if (present)
        {
            if (bullet.GetType() == typeof(LaserBullet))
            {
                var laser = bullet as LaserBullet;
                laser.present = true;
            }
            else
            {
                // In present mode, non-laser bullets vanish after presentTime; a SelfDestroy is
                // added when the prefab lacks one.
                var selfDestroy = bullet.gameObject.GetComponent<SelfDestroy> ();
                if (selfDestroy == null)
                {
                    selfDestroy = bullet.gameObject.AddComponent<SelfDestroy>();
                }
                selfDestroy.duration = presentTime;
            }
        }

        return bullet;
    }

    /// <summary>
    /// Alternates fan angles around the centre. With 10 degrees and three bullets, indices 0, 1 and
    /// 2 give 0, -10 and +10. With two bullets, the half-step offset of 5 gives +5 and -5, which
    /// keeps even counts symmetric. The muzzle's own rotation is added on top.
    /// </summary>
    private Vector3 BulletRotationAtIndex (int index) {
        float evenCountOffset = bulletLevel % 2 == 1 ? 0 : bulletDeltaEuler / 2;
        var rotation = new Vector3 (0, 0, Mathf.CeilToInt (index / 2f) * bulletDeltaEuler * Mathf.Pow (-1, index) + evenCountOffset);
        return rotation + bulletPosition.rotation.eulerAngles;
    }

    /// <summary>
    /// The base implementation is not called, so putting a spawner away just hides it and stops its
    /// fire.
    /// </summary>
    public override void ReturnToPool () {
        CeaseFire ();
    }

    private bool isVisible () {
        if (!gameObject.activeInHierarchy) return false;
        if (!transform) return false;
        // Visible means strictly inside the main camera's viewport and in front of the camera (z
        // above 0).
        var pos = Camera.main.WorldToViewportPoint (transform.position);
        return pos.x > 0 && pos.x < 1 && pos.y > 0 && pos.y < 1 && pos.z > 0;
    }
}
