/*
 * Pickup that calls BuffHealth on the collector's Player component.
 */
using UnityEngine;

public class HealthBuff : PowerUp {
    public override void Apply (GameObject collector) {
        var player = collector.gameObject.GetComponent<Player> ();
        if (player) {
            player.BuffHealth();
        }
    }
}
