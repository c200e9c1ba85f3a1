/*
 * Lists the online gifts, rebuilding one item per gift on every reward event while the panel is
 * viewed. OnView registers the listeners and builds the list, and OnUnview destroys the items and
 * unregisters, so the two calls must be paired. Collecting a gift pays its reward and writes 1 at
 * its index in the stored received array.
 */
using UnityEngine;

public class OnlineGiftPanel : MonoBehaviour
{
    public Transform itemContainer;
    public OnlineGiftItem itemPrefab;

    #region Public methods
    public void OnView()
    {
        EventDispatcher.Instance.RegisterListener(EventID.OnPlayerOnlineRewardArchieved, UpdateView);
        EventDispatcher.Instance.RegisterListener(EventID.OnPlayerOnlineRewardReceived, UpdateView);
        UpdateView(null);
    }

    public void ReceiveOnlineReward(int index)
    {
        OnlineGift gift = DataManager.Instance.onlineGifts[index];
        PlayerPrefsManager.AddMoney(gift.reward);
        int[] received = PlayerPrefsManager.receivedOnlineReward;
        received[index] = 1;
        // The edited array is assigned back through the property rather than relying on the
        // in-place change alone.
        PlayerPrefsManager.receivedOnlineReward = received;
    }

    public void OnUnview()
    {
        // Clear item
        foreach (Transform child in itemContainer)
        {
            Destroy(child.gameObject);
        }

        // Deregister event
        EventDispatcher.Instance.RemoveListener(EventID.OnPlayerOnlineRewardArchieved, UpdateView);
        EventDispatcher.Instance.RemoveListener(EventID.OnPlayerOnlineRewardReceived, UpdateView);
    }

    #endregion

    #region Private methods

    private void UpdateView(object param)
    {
        // Clear item
        foreach (Transform child in itemContainer)
        {
            // Old items are cleared before rebuilding so each event leaves exactly one item per
            // gift.
            Destroy(child.gameObject);
        }

        // Update gift item
        for (int i = 0; i < DataManager.Instance.onlineGifts.Length; i++)
        {
            SetUpItem(i);
        }
    }

    private void SetUpItem(int index)
    {
        OnlineGiftItem item = Instantiate(itemPrefab);
        item.UpdateView(DataManager.Instance.onlineGifts[index], index);
        item.gameObject.transform.SetParent(itemContainer, false);
        // index is a parameter of this call, so each item's button pays its own gift.
        // ReceiveOnlineReward itself does not refresh the list; views update only through the
        // events.
        item.getButton.onClick.AddListener(delegate
        {
        // Receive rewards
        this.ReceiveOnlineReward(index);
        });
    }
    #endregion
}
