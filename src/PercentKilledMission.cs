/*
 * Mission whose description asks the player to destroy a share of the enemies.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Custom/Mission/Percent Killed")]
public class PercentKilledMission : Mission {
    public float percentKilled;

    public override string Description() {
        // percentKilled is a fraction, so 0.75 is shown as 75%.
        return string.Format("Destroy <color=yellow>{0}%</color> enemies", percentKilled * 100f);
    }
}
