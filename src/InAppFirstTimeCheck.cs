/*
 * Hides its GameObject once the player has bought the configured currency type. On enable it hides
 * at once if the saved flag records a purchase; otherwise it waits for that currency's purchase
 * event. Hiding then triggers OnDisable, which drops the listener.
 */
using UnityEngine;

public class InAppFirstTimeCheck : MonoBehaviour {
	public GameCurrencyType type;
	bool hasBuy;

	private void OnEnable() {
		switch (type)
		{
			case GameCurrencyType.Gold:
				if (!PlayerPrefsManager.hasBuyGold) {
					EventDispatcher.Instance.RegisterListener (EventID.OnPurchaseGold, OnPurchase);
				} else {
					gameObject.SetActive (false);
				}
				break;
			case GameCurrencyType.Diamond:
				if (!PlayerPrefsManager.hasBuyDiamond) {
					EventDispatcher.Instance.RegisterListener (EventID.OnPurchaseDiamond, OnPurchase);
				} else {
					gameObject.SetActive (false);
				}
				break;
			case GameCurrencyType.Energy:
				if (!PlayerPrefsManager.hasBuyEnergy) {
					EventDispatcher.Instance.RegisterListener (EventID.OnPurchaseEnergy, OnPurchase);
				} else {
					gameObject.SetActive (false);
				}
				break;
			// Any other currency type neither listens nor hides.
			default:
				break;
		}
	}

	private void OnDisable() {
		// All three listeners are removed regardless of type, so no switch is needed here.
		EventDispatcher.Instance.RemoveListener (EventID.OnPurchaseGold, OnPurchase);
		EventDispatcher.Instance.RemoveListener (EventID.OnPurchaseDiamond, OnPurchase);
		EventDispatcher.Instance.RemoveListener (EventID.OnPurchaseEnergy, OnPurchase);
	}

	private void OnPurchase(object param) {
		gameObject.SetActive (false);
	}
}
