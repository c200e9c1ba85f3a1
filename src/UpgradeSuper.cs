/*
 * Pickup that calls UpgradeSuper on the collector's Player component for a timed top-tier gun.
 */
using UnityEngine;

public class UpgradeSuper : PowerUp {
    public override void Apply (GameObject collector) {
        var player = collector.gameObject.GetComponent<Player> ();
        if (player) {
            player.UpgradeSuper();
        }
    }
}
