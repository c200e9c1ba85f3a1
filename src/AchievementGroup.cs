/*
 * Chains an ordered list of achievements so that only the next unrewarded one is active at a time.
 * The index of the last rewarded entry is found by scanning from the end and cached in _state.
 * int.MinValue marks the cache as stale. Reward grants the current entry and marks the cache
 * stale, so the next read finds the new position.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Custom/Achievement Group")]
public class AchievementGroup : ScriptableObject
{
    [SerializeField]
    private Achievement[] achievements;

    /// <summary>
    /// Holds -1 when nothing is rewarded, otherwise the highest rewarded index.
    /// </summary>
    private int _state = int.MinValue;
    private int state
    {
        get
        {
            if(_state <= int.MinValue)
            {
                for (int i = achievements.Length - 1; i >= 0; i--)
                {
                    if(achievements[i].rewarded)
                    {
                        _state = i;
                        return i;
                    }
                }
                _state = -1;
                return -1;
            }
            else
            {
                return _state;
            }
        }

    }
    public Achievement currentAchievement
    {
        get
        {
            // The clamp maps state to the next entry but never past the last one. Example with 4
            // entries: state -1 gives index 0, state 1 gives index 2, and state 3 stays on index
            // 3.
            int current = Mathf.Min(state, achievements.Length - 2);
            current = Mathf.Max(-1, current);
            return achievements[current + 1]; 
        }
    }

    public bool isDone
    {
        // True only once the last entry has been rewarded.
        get { return state >= achievements.Length - 1; }
    }

    public int weight
    {
        get
        {
            // A claimable entry outranks a finished group. When the group is done the current
            // entry is already rewarded, so CanReward is false and the -100 branch is reached.
            if(currentAchievement.CanReward())
            {
                return 100;
            }
            if(isDone)
            {
                return -100;
            }
            return 0;
        }
    }

    public void Reward()
    {
        currentAchievement.Reward();
        _state = int.MinValue;
    }
}
