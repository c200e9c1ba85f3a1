/*
 * Shows the health and ammo item slots only when those pre-items were applied, and hides the skill
 * slot.
 */
using UnityEngine;

public class SidePanel : MonoBehaviour {
    public GameObject healthItem;
    public GameObject ammoItem;
    public GameObject skillItem;

    private void Start() {
        healthItem.SetActive(PlayerPrefsManager.appliedPreItemHealth > 0);
        ammoItem.SetActive(PlayerPrefsManager.appliedPreItemAmmo > 0);
        skillItem.SetActive(false);
    }
}
