using UnityEngine;

[CreateAssetMenu(menuName = "Custom/Mission/Time")]
public class TimeMission : Mission {
    /// <summary>
    /// Seconds the player must hold out while the spawners loop.
    /// </summary>
    public float time;

    public override string Description() {
        return string.Format("Survive <color=yellow>{0}</color> seconds", time);
    }
}
