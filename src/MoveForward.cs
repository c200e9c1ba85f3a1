using UnityEngine;

/// <summary>
/// Moves along its own up direction at speed units per second.
/// </summary>
public class MoveForward : MonoBehaviour {
    public float speed = 5f;

    void Update() {
        transform.Translate(Vector3.up * speed * Time.deltaTime);
    }
}
