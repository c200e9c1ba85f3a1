using UnityEngine;

/// <summary>
/// Enemy plane with a skill, used once per life when its health first falls to half or below
/// (a kill outright included).
/// </summary>
public class Boss : EnemyAirplane {
    public AirplaneSkill skill;

    private bool skillUsed;

    void Awake() {
        onUpdateHealthPoint += OnHealthChanged;
    }

    protected override void OnEnable() {
        skillUsed = false;
        base.OnEnable();
    }

    private void OnHealthChanged(float health) {
        if (skill == null || skillUsed || health > maxHealthPoint / 2) {
            return;
        }
        skillUsed = true;
        skill.Activate();
    }
}
