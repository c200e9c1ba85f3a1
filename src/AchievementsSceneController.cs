/*
 * Rebuilds the achievement list: old rows are destroyed, a copy of DataManager's groups is sorted,
 * and one AchievementItem is instantiated per group. Each row's get button calls Reward, which
 * claims the group, posts OnPlayerAchievementRewardReceived and rebuilds the whole list.
 */
using UnityEngine;
using System.Linq;

public class AchievementsSceneController : MonoBehaviour {

    public GameObject itemContainer;
    public AchievementItem itemPrefab;

    public void UpdateView(){
        foreach (Transform child in itemContainer.transform) {
            GameObject.Destroy(child.gameObject);
        }

        var list = DataManager.Instance.achievements.ToList ();
        list.Sort ((x, y) => {
            // Groups in the same state are equal, so the comparer stays consistent.
            if(x.weight == y.weight) return 0;
            // A claimable x sorts after y and a done x before it, with the checks on y mirrored.
            if(x.currentAchievement.CanReward()) return 1;
            if(x.isDone) return -1;
            if(y.currentAchievement.CanReward()) return -1;
            if(y.isDone) return 1;
            return 0;
        });
        // Walking the sorted list backwards appends claimable groups first, so they end up at the
        // top and done groups at the bottom.
        for (int i = list.Count - 1; i >= 0; i--) {
            AchievementGroup achv = list [i];
            SetUpItem (achv);
        }
    }

    void SetUpItem(AchievementGroup achv){
        AchievementItem item = Instantiate (itemPrefab);
        item.transform.SetParent (itemContainer.transform, false);
        item.UpdateView (achv);
        // The lambda captures this row's group, so each button claims its own achievement.
        item.getButton.onClick.AddListener (() => {
            Reward(achv);
        });
    }

    void Reward(AchievementGroup achv){
        achv.Reward ();
        EventDispatcher.Instance.PostEvent (EventID.OnPlayerAchievementRewardReceived, null);
        UpdateView ();
    }

    public void OnUnview(){
        foreach (Transform child in itemContainer.transform) {
            GameObject.Destroy(child.gameObject);
        }
    }

}
