using UnityEngine;

[CreateAssetMenu(menuName = "Custom/Mission/Target")]
public class TargetMission : Mission {
    /// <summary>
    /// Spawned after the waves; its enemies are the target.
    /// </summary>
    public EnemySpawner targetSpawner;

    public override string Description() {
        return "Destroy the <color=yellow>boss</color>";
    }
}
