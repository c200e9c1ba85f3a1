using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the online gift list: reward, collect state, and a countdown for the next gift.
/// </summary>
public class OnlineGiftItem : MonoBehaviour
{
    // Count down to receive reward
    public Text descriptionText;
    public MyButton rewardButton;
    public GameObject completion;
    public GameObject info;
    public Button getButton;
    public GameObject doneButton;

    private double milisec;

    #region Public methods
    // Use to view count down mode
    // Param: index is the current gift, so the player can easyfully know how many gift that the player have received
    public void UpdateView(OnlineGift gift, int index)
    {
        // Shows the gift's full wait time by default. The countdown overrides it for the gift in
        // progress.
        descriptionText.text = string.Format("{0:c}", TimeSpan.FromMilliseconds(gift.milisec));
        rewardButton.mainText.text = gift.reward.value.ToFullNumberString();
        rewardButton.leftImage.sprite = DataManager.Instance.currencySprites[gift.reward.type];

        // index < maxOnlineReward is derterminted like this: gift 1 receive when onlineReward = 0, this is incitation for player
        getButton.interactable = index < PlayerPrefsManager.maxOnlineReward;
        // Player hasnt received gift yet
        if (index < PlayerPrefsManager.maxOnlineReward)
        {
            // Player is receiving, unless already received
            getButton.interactable = PlayerPrefsManager.receivedOnlineReward[index] <= 0;
            // Player have received
            doneButton.gameObject.SetActive(PlayerPrefsManager.receivedOnlineReward[index] > 0);
        }
        // Player havent received
        else
        {
            getButton.interactable = false;
            doneButton.gameObject.SetActive(false);
        }

        completion.SetActive(getButton.interactable);

        // info is shown exactly when completion is hidden.
        info.SetActive(!completion.activeSelf);

        // Stops any countdown left from an earlier view of this row.
        StopAllCoroutines();
        // Only the first gift not yet reached counts down.
        if(index == PlayerPrefsManager.maxOnlineReward)
        {
            milisec = gift.milisec;
            StartCoroutine(CountDown());
        }
    }
    #endregion

    #region Private methods
    private IEnumerator CountDown()
    {
        while (true)
        {
            // Remaining time is the gift delay minus the synced online time. Hours wrap per day,
            // and negative values are not clamped.
            TimeSpan remainTime = TimeSpan.FromMilliseconds(milisec - (NetworkSync.Instance.onlineTime));
            descriptionText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", remainTime.Hours, remainTime.Minutes, remainTime.Seconds);
            yield return new WaitForSeconds(1f);
        }
    }
    #endregion
}
