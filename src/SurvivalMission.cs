using UnityEngine;

[CreateAssetMenu(menuName = "Custom/Mission/Survival")]
public class SurvivalMission : Mission {
    /// <summary>
    /// A fraction of full health, so 0.5 is shown as "50%".
    /// </summary>
    public float percentHP;

    public override string Description() {
        return string.Format("Finish with <color=yellow>{0}%</color> health", percentHP * 100f);
    }
}
