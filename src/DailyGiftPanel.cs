using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Daily login gift screen: one item per DataManager.dailyGifts entry, refreshed while shown. The
/// collect button marks every gift from the first uncollected day up to the login day as received
/// and shows them in a GiftPopup, whose get button grants them (GiftPopup.ReceiveGift).
/// </summary>
public class DailyGiftPanel : MonoBehaviour {
    public Transform itemContainer;
    public DailyGiftItem itemPrefab;
    public Button collectButton;

    private readonly List<DailyGiftItem> items = new List<DailyGiftItem>();

    void Awake() {
        collectButton.onClick.AddListener(Collect);
    }

    void OnEnable() {
        EventDispatcher.Instance.RegisterListener(EventID.OnPlayerDailyRewardArchieved, UpdateView);
        EventDispatcher.Instance.RegisterListener(EventID.OnPlayerDailyRewardReceived, UpdateView);
        UpdateView(null);
    }

    void OnDisable() {
        EventDispatcher.Instance.RemoveListener(EventID.OnPlayerDailyRewardArchieved, UpdateView);
        EventDispatcher.Instance.RemoveListener(EventID.OnPlayerDailyRewardReceived, UpdateView);
    }

    public void Collect() {
        Giftable[] gifts = DataManager.Instance.dailyGifts;
        int received = PlayerPrefsManager.receivedLoginReward;
        int loginDay = Mathf.Min(PlayerPrefsManager.loginDay, gifts.Length);
        if (received >= loginDay) {
            return;
        }
        List<Giftable> collected = new List<Giftable>();
        for (int i = received; i < loginDay; i++) {
            collected.Add(gifts[i]);
        }
        PlayerPrefsManager.receivedLoginReward = loginDay;
        GiftPopup giftPopup = Instantiate(DataManager.Instance.giftPopupPrefab);
        giftPopup.Show(collected.ToArray(), "DAILY GIFT", "You got your login gifts");
    }

    private void UpdateView(object param) {
        Giftable[] gifts = DataManager.Instance.dailyGifts;
        // Items are made once and kept, so the tutorial can point at the first one.
        while (items.Count < gifts.Length) {
            DailyGiftItem item = Instantiate(itemPrefab);
            item.transform.SetParent(itemContainer, false);
            items.Add(item);
        }
        for (int i = 0; i < gifts.Length; i++) {
            items[i].UpdateView(i, gifts[i]);
        }
        collectButton.interactable = PlayerPrefsManager.receivedLoginReward < PlayerPrefsManager.loginDay;
    }
}
