/*
 * Pickup that calls OpenShield on the collector's Player component to raise its shield.
 */
using UnityEngine;

public class ShieldActivate : PowerUp {
    public override void Apply (GameObject collector) {
        var player = collector.gameObject.GetComponent<Player> ();
        if (player) {
            player.OpenShield();
        }
    }
}
