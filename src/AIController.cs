using UnityEngine;

/// <summary>
/// While enabled, steers the helper plane to a spot beside the player, switching to the mirrored
/// side when that spot is off screen.
/// </summary>
public class AIController : MonoBehaviour {
    public Vector3 offset = new Vector3(-1.5f, 0, 0);
    public float speed = 3f;

    void Update() {
        var player = GameObject.FindGameObjectWithTag("Player");
        if (player == null || player == gameObject) {
            return;
        }
        var target = player.transform.position + offset;
        if (!target.isVisible()) {
            target = player.transform.position - new Vector3(offset.x, -offset.y, 0);
        }
        transform.position = Vector3.Lerp(transform.position, target, Time.deltaTime * speed);
    }
}
