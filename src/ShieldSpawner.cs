using System.Collections;
using UnityEngine;

/// <summary>
/// Shows the player's shield, a trigger tagged "Shield", for a while. Airplane.Hit ignores damage
/// while it is up; the shield itself absorbs enemy bullets and destroys rammers.
/// </summary>
public class ShieldSpawner : MonoBehaviour {
    public GameObject shield;

    /// <summary>
    /// A new activation restarts the countdown.
    /// </summary>
    public void Activate(float duration) {
        StopAllCoroutines();
        shield.SetActive(true);
        StartCoroutine(DeactiveAfter(duration));
    }

    public void Deactive() {
        StopAllCoroutines();
        shield.SetActive(false);
    }

    private IEnumerator DeactiveAfter(float duration) {
        yield return new WaitForSeconds(duration);
        shield.SetActive(false);
    }
}
