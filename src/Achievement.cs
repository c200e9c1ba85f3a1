/*
 * A ScriptableObject asset that defines one achievement: a progress counter, a comparison rule
 * against activationValue, and gifts to hand out once. The rewarded flag and the counter both live
 * in PlayerPrefsManager, so they persist across sessions. CanReward reads both and applies the
 * rule. Reward sets the flag and then applies the gifts.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Custom/Achievement")]
public class Achievement : ScriptableObject
{
    public string title;
    public AchievementCounter type;
    public ActivationRule activationRule;
    public int activationValue;
    public Giftable[] giftBox;

    public bool rewarded
    {
        // The flag is keyed by title, so two assets with the same title share one rewarded state.
        get { return PlayerPrefsManager.GetBoolValue(title, false); }
        set { PlayerPrefsManager.SetBoolValue(title, value); }
    }

    public int value
    {
        get
        {
            // The counter is keyed by the enum name of type. Every achievement with the same type
            // reads the same count and only differs in its threshold.
            return PlayerPrefsManager.GetIntValue(type.ToString(), 0);
        }
    }

    public string description
    {
        get
        {
            string des = string.Empty;
            switch (type)
            {
                case AchievementCounter.KilledTotal:
                    des = "Kill {0} enemies";
                    break;
                case AchievementCounter.CollectedGold:
                    des = "Collect {0} coins";
                    break;
                case AchievementCounter.CollectedStar:
                    des = "Collect {0} stars";
                    break;
                case AchievementCounter.GotLevel:
                    des = "Completed level {0}";
                    break;
                case AchievementCounter.MaxUpgrade:
                    des = "Upgrade max {0} plane";
                    break;
                case AchievementCounter.AllMap:
                    des = "Complete all levels with {0} star";
                    break;
                default:
                    break;
            }
            // A type without a case leaves des empty, so the result is an empty string. Example:
            // CollectedStar with activationValue 30 gives "Collect 30 stars".
            return string.Format(des, activationValue);
        }
    }

    /// <summary>
    /// Returns false once rewarded. Otherwise it compares value with activationValue using the
    /// chosen rule. Example: Greater with value 10 and activationValue 10 gives false, while
    /// GreaterOrEqual gives true.
    /// </summary>
    public bool CanReward()
    {
        if (rewarded)
        {
            return false;
        }
        switch (activationRule)
        {
            case ActivationRule.Greater:
                if (value > activationValue)
                    return true;
                break;

            case ActivationRule.GreaterOrEqual:
                if (value >= activationValue)
                    return true;
                break;

            case ActivationRule.Less:
                if (value < activationValue)
                    return true;
                break;

            case ActivationRule.LessOrEqual:
                if (value <= activationValue)
                    return true;
                break;

            case ActivationRule.Equal:
                if (value == activationValue)
                    return true;
                break;
            default:
                return false;
        }
        return false;
    }

    public void Reward()
    {
        // The flag is set before the gifts are applied, so a second call to CanReward already
        // returns false.
        rewarded = true;
        foreach (Giftable i in giftBox)
        {
            i.Apply();
        }
    }
}
