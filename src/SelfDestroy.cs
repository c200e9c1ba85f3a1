using UnityEngine;

/// <summary>
/// After duration seconds in play the object goes back to its pool, or is destroyed when it is not
/// pooled. The clock restarts each time the object is enabled; duration is read live, so it may be
/// set right after the component is added.
/// </summary>
public class SelfDestroy : MonoBehaviour {
    public float duration = 1f;

    private float elapsed;

    void OnEnable() {
        elapsed = 0;
    }

    void Update() {
        elapsed += Time.deltaTime;
        if (elapsed < duration) {
            return;
        }
        var pooled = GetComponent<PooledObject>();
        if (pooled != null) {
            pooled.ReturnToPool();
        } else {
            Destroy(gameObject);
        }
    }
}
