using UnityEngine;

/// <summary>
/// Shows the online gift indicator while any gift up to maxOnlineReward is still uncollected.
/// </summary>
public class OnlineGiftController : MonoBehaviour
{
    public GameObject indicatorObject;

    private void Awake()
    {
        EventDispatcher.Instance.RegisterListener(EventID.OnPlayerOnlineRewardArchieved, OnPlayerOnlineRewardArchieved);
        EventDispatcher.Instance.RegisterListener(EventID.OnPlayerOnlineRewardReceived, OnPlayerOnlineRewardReceived);
        // Sets the initial state without waiting for an event.
        OnPlayerOnlineRewardReceived(null);
    }

    private void OnDestroy()
    {
        EventDispatcher.Instance.RemoveListener(EventID.OnPlayerOnlineRewardArchieved, OnPlayerOnlineRewardArchieved);
        EventDispatcher.Instance.RemoveListener(EventID.OnPlayerOnlineRewardReceived, OnPlayerOnlineRewardReceived);
    }

    // When player reach reward time then enable
    private void OnPlayerOnlineRewardArchieved(object param)
    {
        indicatorObject.SetActive(true);
    }

    // When player receive the reward then check and disable if there is no gift to collect
    private void OnPlayerOnlineRewardReceived(object param)
    {
        bool hasGift = false;

        // Check if the player hasn't receive all the gift yet then enable the indicator
        for (int i = 0; i < PlayerPrefsManager.maxOnlineReward; i++)
        {
            // A value of 0 means uncollected, so any 0 up to maxOnlineReward leaves the indicator
            // on.
            if (PlayerPrefsManager.receivedOnlineReward[i] == 0)
            {
                // Player can receive the gift
                hasGift = true;
                break;
            }
        }

        indicatorObject.SetActive(hasGift);
    }
}
