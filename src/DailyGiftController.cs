/*
 * Shows an indicator while the player has login days whose reward has not been received yet. Awake
 * registers both daily-reward listeners and turns the indicator on if the received count is behind
 * the login day, and OnDestroy removes the listeners again.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DailyGiftController : MonoBehaviour
{
    public GameObject indicatorObject;

    void Awake()
    {
        EventDispatcher.Instance.RegisterListener(EventID.OnPlayerDailyRewardArchieved, OnPlayerDailyRewardArchieved);
        EventDispatcher.Instance.RegisterListener(EventID.OnPlayerDailyRewardReceived, OnPlayerDailyRewardReceived);

        if (PlayerPrefsManager.receivedLoginReward < PlayerPrefsManager.loginDay)
        {
            indicatorObject.SetActive(true);
        }
    }

    void OnDestroy()
    {
        EventDispatcher.Instance.RemoveListener(EventID.OnPlayerDailyRewardArchieved, OnPlayerDailyRewardArchieved);
        EventDispatcher.Instance.RemoveListener(EventID.OnPlayerDailyRewardReceived, OnPlayerDailyRewardReceived);
    }

    void OnPlayerDailyRewardArchieved(object param)
    {
        indicatorObject.SetActive(true);
    }

    void OnPlayerDailyRewardReceived(object param)
    {
        // The indicator is hidden only once the received count has caught up with the login day,
        // so claiming one of several pending days leaves it on.
        if (PlayerPrefsManager.receivedLoginReward >= PlayerPrefsManager.loginDay)
        {
            indicatorObject.SetActive(false);
        }
    }
}
