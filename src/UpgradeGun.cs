/*
 * Pickup that calls UpgradeGun on the collector's Player component.
 */
using UnityEngine;

public class UpgradeGun : PowerUp {
    public override void Apply(GameObject collector) {
        var player = collector.gameObject.GetComponent<Player> ();
        if (player) {
            player.UpgradeGun();
        }
    }
}
