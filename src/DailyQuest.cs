/*
 * A ScriptableObject asset that defines one daily quest. It shares its counter with any other
 * quest of the same type, compares the counter to activationValue by activationRule, and hands out
 * gifts once. The rewarded flag and the counter persist through PlayerPrefsManager. Reset clears
 * both so the quest can be reused on a new day. weight ranks quests in this order: claimable, then
 * in progress, then done.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Custom/Daily Quest")]
public class DailyQuest : ScriptableObject
{
    public string title;
    public DailyQuestCounter type;
    public ActivationRule activationRule;
    public int activationValue;
    public Giftable[] giftBox;

    public bool rewarded
    {
        // Unlike Achievement, the flag is keyed by the asset's name rather than title.
        get { return PlayerPrefsManager.GetBoolValue(name, false); }
        set { PlayerPrefsManager.SetBoolValue(name, value); }
    }

    public int value
    {
        get
        {
            // The counter key is the enum name of type, so quests of the same type read, and on
            // Reset clear, one shared value.
            return PlayerPrefsManager.GetIntValue(type.ToString(), 0);
        }
    }

    public string description
    {
        get
        {
            string multiDes = string.Empty;
            string singleDes = string.Empty;
            switch (type)
            {
                case DailyQuestCounter.DailyKilledEnemy:
                    multiDes = "Kill {0} enemies";
                    singleDes = "Kill 1 enemy";
                    break;
                case DailyQuestCounter.DailyKilledBoss:
                    multiDes = "Kill {0} bosses";
                    singleDes = "Kill 1 boss";
                    break;
                case DailyQuestCounter.DailyCollectedGold:
                    multiDes = "Collect {0} coins";
                    singleDes = "Collect 1 coin";
                    break;
                case DailyQuestCounter.DailyMaxCombo:
                    // Combo text reads the same for singular and plural, because it always shows
                    // the number.
                    multiDes = singleDes = "Got Combo x{0}";
                    break;
                case DailyQuestCounter.DailyPassedEasyStage:
                    multiDes = "Complete {0} stages in easy mode";
                    singleDes = "Complete any stage in easy mode";
                    break;
                case DailyQuestCounter.DailyPassedNormalStage:
                    multiDes = "Complete {0} stages in normal mode";
                    singleDes = "Complete any stage in normal mode";
                    break;
                case DailyQuestCounter.DailyPassedHardStage:
                    multiDes = "Complete {0} stages in hard mode";
                    singleDes = "Complete any stage in hard mode";
                    break;
                case DailyQuestCounter.DailyPassedSpecialStage:
                    multiDes = "Complete {0} special stages";
                    singleDes = "Complete any special stage";
                    break;
                default:
                    break;
            }
            // Any activationValue of 1 or less uses the singular text. Example: DailyKilledBoss
            // with 1 gives "Kill 1 boss", and with 3 gives "Kill 3 bosses". A type without a case
            // yields an empty string.
            if(activationValue > 1)
            {
                return string.Format(multiDes, activationValue);
            }
            else
            {
                return string.Format(singleDes, activationValue);
            }
        }
    }

    public int weight
    {
        get
        {
            // Claimable quests score 100, rewarded ones -100, and the rest 0. Because CanReward is
            // false once rewarded, the checks cannot overlap.
            if (CanReward())
            {
                return 100;
            }
            if (rewarded)
            {
                return -100;
            }
            return 0;
        }
    }

    /// <summary>
    /// Same rule table as Achievement.CanReward. Example: LessOrEqual with value 2 and
    /// activationValue 3 gives true.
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
        // The flag is written before the gifts are applied, so the quest stops being claimable
        // right away.
        rewarded = true;
        foreach (Giftable i in giftBox)
        {
            i.Apply();
        }
    }

    public void Reset()
    {
        rewarded = false;
        // Zeroing the shared counter also resets progress for every other quest with the same
        // type.
        PlayerPrefsManager.SetIntValue(type.ToString(), 0);
    }
}
