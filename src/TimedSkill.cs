using System.Collections;
using UnityEngine;

/// <summary>
/// Skill that generates an item every interval seconds for DataManager.powerupSkillDuration
/// seconds; activating again restarts the period.
/// </summary>
public abstract class TimedSkill : AirplaneSkill {
    public float interval = 0.5f;

    public override void Activate() {
        StopAllCoroutines();
        StartCoroutine(Generate(DataManager.Instance.powerupSkillDuration));
    }

    protected abstract void GenerateItem();

    private IEnumerator Generate(float duration) {
        for (float elapsed = 0; elapsed < duration; elapsed += interval) {
            GenerateItem();
            yield return new WaitForSeconds(interval);
        }
    }
}
