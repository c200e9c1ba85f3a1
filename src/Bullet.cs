using UnityEngine;

/// <summary>
/// A shot. Hitting an object tagged targetTag damages its Airplane. Bullets tagged
/// "...BulletHitable" (spawned with canHit) can be shot down by the other side's bullets, and an
/// enemy bullet is absorbed by the player's "Shield". A plain bullet is spent on any of these;
/// beams (subclasses) stay and hit again. Leaving the screen returns it to the pool.
/// </summary>
public class Bullet : PooledObject {
    public float bulletDamage;
    public string targetTag;
    public bool canHit;

    public virtual void OnTriggerEnter2D(Collider2D col) {
        if (string.IsNullOrEmpty(targetTag)) {
            return;
        }
        var obj = col.gameObject;
        bool spent = true;
        if (obj.CompareTag(targetTag)) {
            HitObject(obj);
        } else if (obj.CompareTag(targetTag + "BulletHitable")) {
            obj.GetComponent<PooledObject>().ReturnToPool();
        } else if (!(targetTag == "Player" && obj.CompareTag("Shield"))) {
            spent = false;
        }
        if (spent && GetType() == typeof(Bullet)) {
            ReturnToPool();
        }
    }

    protected virtual void HitObject(GameObject obj) {
        var plane = obj.GetComponentInParent<Airplane>();
        if (plane != null) {
            plane.Hit(bulletDamage);
        }
    }

    void LateUpdate() {
        if (Camera.main == null) {
            return;
        }
        // A small margin keeps bullets fired at the edge alive.
        var pos = Camera.main.WorldToViewportPoint(transform.position);
        if (pos.x < -0.1f || pos.x > 1.1f || pos.y < -0.1f || pos.y > 1.1f) {
            ReturnToPool();
        }
    }
}
