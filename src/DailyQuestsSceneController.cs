/*
 * Fills itemContainer with one item per quest in today's list, ordered by weight, and gives each
 * item's get button a handler for its own quest. After a reward is claimed, the whole list is
 * destroyed and built again from today's quests, so each item shows the quest's state after the
 * reward. OnUnview only clears the items.
 */
using UnityEngine;
using System.Linq;

public class DailyQuestsSceneController : MonoBehaviour {

    public GameObject itemContainer;
    public DailyQuestItem itemPrefab;

    public void UpdateView(){
        foreach (Transform child in itemContainer.transform) {
            GameObject.Destroy(child.gameObject);
        }

        // Claimable quests first and claimed ones last; the sort is stable, so ties keep today's order.
        foreach (DailyQuest quest in DailyQuestManager.Instance.todayQuests.OrderByDescending (q => q.weight)) {
            SetUpItem (quest);
        }
    }

    void SetUpItem(DailyQuest quest){
        DailyQuestItem item = Instantiate (itemPrefab);
        item.transform.SetParent (itemContainer.transform, false);
        item.UpdateView (quest);
        // The lambda captures this item's quest; each rebuild makes new items, so handlers never
        // pile up on one button.
        item.getButton.onClick.AddListener (() => {
            Reward(quest);
        });
    }

    void Reward(DailyQuest quest){
        quest.Reward ();
        // The rebuild reads the quests again, so the order and views reflect the reward just
        // given.
        UpdateView ();
    }

    public void OnUnview(){
        foreach (Transform child in itemContainer.transform) {
            GameObject.Destroy(child.gameObject);
        }
    }

}
