/*
 * Handles the gift after a win: a chest animation, then an offer to watch a rewarded video.
 * ReceiveGift starts the sequence once. WatchAd subscribes to the ad callbacks, and the finish or
 * video-failure handler unsubscribes both, shows a popup and destroys this object. Declining the
 * offer also destroys it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZALDATO;

public class WinGiftController : MonoBehaviour {

	public Animator animator;

	bool received;

	public void ReceiveGift() {
		if (received)
			return;
		received = true;
		StartCoroutine(ReceivingGift());
	}

	IEnumerator ReceivingGift() {
		if (animator != null) {
			animator.SetTrigger("open");
			// Waits 1.5 seconds for the open animation; without an animator the offer appears at
			// once.
			yield return new WaitForSeconds (1.5f);
		}

		if (PlayerPrefsManager.winCount < DataManager.Instance.videoGiftWinRequired)
			yield return null;

		// Counted before the ad is watched, and OnFinishVideoReward reads it as this gift's
		// ordinal.
		PlayerPrefsManager.receivedWinGift++;
		InfoPopup infoPopup = Instantiate (DataManager.Instance.infoPopupPrefab);
		infoPopup.Show ("Free gift", "Watch an ad\nto receive the reward?",
			WatchAd, "WATCH", 
			() => {
				DestroyImmediate(gameObject);
			});
	}

	public void WatchAd() {
		ZALDATOScripts.THIS.OnZALDATOBonusHandler += OnFinishVideoReward;
		ZALDATOScripts.THIS.OnZALDATOAdsLoadFailHandler += OnUnfinishVideoReward;
		ZALDATOScripts.THIS.ShowVideoReward ();
	}

	void OnFinishVideoReward() {
		ZALDATOScripts.THIS.OnZALDATOBonusHandler -= OnFinishVideoReward;
		ZALDATOScripts.THIS.OnZALDATOAdsLoadFailHandler -= OnUnfinishVideoReward;
		// The gift ordinal picks the group, capped at the last one: the first gift uses group 0,
		// and with 3 groups the 7th gift uses group 2.
		int index = Mathf.Min (PlayerPrefsManager.receivedWinGift - 1, DataManager.Instance.winGifts.Length - 1);
		WeightedWinGiftGroup group = DataManager.Instance.winGifts [index];
		MoneyGift gift = new MoneyGift ();
		if (group.gifts.Length == 1) {
			gift.reward = group.gifts [0].gift;
		} else {
			// Weights are keyed by currency; Dictionary.Add throws if two entries compare equal as
			// keys.
			Dictionary<GameCurrency, int> probabilities = new Dictionary<GameCurrency, int> ();
			foreach (WeightedWinGift probability in group.gifts) {
				probabilities.Add (probability.gift, probability.weight);
			}
			gift.reward = WeightedRandomizer.From (probabilities).TakeOne ();
		}
		Debug.LogError (gift.reward.value);
		GiftPopup giftPopup = Instantiate (DataManager.Instance.giftPopupPrefab);
		giftPopup.Show (new Giftable[] {
			gift
		}, "CONGRATS!", "You got a gift");
		GameAnalytics.Instance.LogFinishVideoReward();
		DestroyImmediate (gameObject);
	}

	void OnUnfinishVideoReward(ZALDATOScripts.AD_TYPE type, string error) {
		// Failures for other ad types are ignored, leaving both handlers subscribed for the
		// video's own result.
		if (type != ZALDATOScripts.AD_TYPE.VIDEO)
			return;
		ZALDATOScripts.THIS.OnZALDATOBonusHandler -= OnFinishVideoReward;
		ZALDATOScripts.THIS.OnZALDATOAdsLoadFailHandler -= OnUnfinishVideoReward;

		InfoPopup infoPopup = Instantiate (DataManager.Instance.infoPopupPrefab);
		infoPopup.Show (string.Empty, error,
			null, "GET");
		DestroyImmediate (gameObject);
	}

}
