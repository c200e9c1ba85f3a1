using UnityEngine;

/// <summary>
/// A pre-battle item. value is a fraction for the damage and health boosts (0.2 adds 20%); any
/// value above 0 turns the skill and support items on.
/// </summary>
[CreateAssetMenu(menuName = "Custom/Pre Item")]
public class PreItem : ScriptableObject {
    public PreItemType type;
    public float value;
    public GameCurrency price;

    public string Description() {
        switch (type) {
            case PreItemType.Damange:
                return string.Format("Increase damage by <color=yellow>{0}%</color>", value * 100f);
            case PreItemType.Health:
                return string.Format("Increase health by <color=yellow>{0}%</color>", value * 100f);
            case PreItemType.Skill:
                return "Use the plane's <color=yellow>skill</color> in battle";
            case PreItemType.Support:
                return "A <color=yellow>support plane</color> fights beside you";
            default:
                return string.Empty;
        }
    }
}
