/*
 * Keeps the day's set of daily quests. Each day's set is stored as indices into quests, through
 * PlayerPrefsManager.todayQuests. todayQuests builds the list lazily from those indices and
 * generates a fresh set when none are stored. An OnNewDay event triggers GenerateNewQuests, which
 * resets every quest, draws a new random set and clears the cached list so the next read rebuilds
 * it.
 */
using System.Collections.Generic;
using System.Linq;

public class DailyQuestManager : Singleton<DailyQuestManager>
{
    public int maxQuestEachDay;
    public DailyQuest[] quests;

    private List<DailyQuest> _todayQuests = null;
    public List<DailyQuest> todayQuests
    {
        get
        {
            if(_todayQuests == null)
            {
                _todayQuests = new List<DailyQuest>();
                // Indices are positions in quests. Any index past its end is skipped, so a shorter
                // quests array silently drops entries.
                int[] indexs = PlayerPrefsManager.todayQuests;
                if (indexs.Length == 0)
                {
                    GenerateNewQuests(null);
                    // GenerateNewQuests sets _todayQuests to null, so the list has to be created
                    // again here before the loop adds to it.
                    _todayQuests = new List<DailyQuest>();
                    indexs = PlayerPrefsManager.todayQuests;
                }
                foreach (int index in indexs)
                {
                    if (index >= quests.Length)
                    {
                        continue;
                    }
                    _todayQuests.Add(quests[index]);
                }
            }
            return _todayQuests;
        }
    }

    private void Start()
    {
        EventDispatcher.Instance.RegisterListener(EventID.OnNewDay, GenerateNewQuests);
    }

    private void OnDestroy()
    {
        EventDispatcher.Instance.RemoveListener(EventID.OnNewDay, GenerateNewQuests);
    }

    public void GenerateNewQuests(object param)
    {
        foreach (DailyQuest i in quests)
        {
            i.Reset();
        }
        System.Random rnd = new System.Random();
        // Orders indices 0..Length-1 by random keys, then keeps the first maxQuestEachDay.
        // Example: 8 quests with maxQuestEachDay 3 keeps 3 distinct indices. If maxQuestEachDay
        // exceeds the length, every index is kept.
        PlayerPrefsManager.todayQuests = Enumerable.Range(0, quests.Length).OrderBy((x) => rnd.Next()).Take(maxQuestEachDay).ToArray();
        _todayQuests = null;
    }


}
