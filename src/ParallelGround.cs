using UnityEngine;

/// <summary>
/// A ground piece that scrolls down at speed units per second and goes back to the pool once its
/// top edge (length is its height, pivot in the middle) is below the screen.
/// </summary>
public class ParallelGround : PooledObject {
    public float speed = 1f;
    public float length = 12f;

    void Update() {
        transform.position += Vector3.down * speed * Time.deltaTime;
        if (Camera.main != null && transform.position.y + length / 2 < Camera.main.ViewportToWorldPoint(Vector3.zero).y) {
            ReturnToPool();
        }
    }
}
