/*
 * Popup that lists gifts as item tiles and destroys itself once its panel hides. Show must run
 * first: it stores the gifts that ReceiveGift later applies, fills one tile per gift from its
 * thumbnail and total, and hooks the panel's hide event.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GiftPopup : MonoBehaviour {
	[SerializeField]
	private Giftable[] gifts;
	[SerializeField]
	private UIController panel;
	[SerializeField]
	private Transform giftContainer;
	[SerializeField]
	private GameItem giftItemPrefab;
	[SerializeField]
	private Text titleText;
	[SerializeField]
	private Text descriptionText;

	public void Show (Giftable[] aGifts, string title = "CONGRATS!", string description = "You got a gift", Action onHideAction = null) {
		this.gifts = aGifts;
		titleText.text = title;
		descriptionText.text = description;
		// An empty string hides its text object instead of leaving a blank line.
		titleText.gameObject.SetActive (title.Length > 0);
		descriptionText.gameObject.SetActive (description.Length > 0);
		foreach (Giftable item in gifts) {
			GameItem newItemGUI = Instantiate(giftItemPrefab);
			newItemGUI.itemImage.sprite = item.Thumbnail ();
			newItemGUI.mainText.text = item.Total ();
			// Passing false keeps the prefab's local layout instead of its world position.
			newItemGUI.transform.SetParent (giftContainer, false);
		}

		panel.onHide.AddListener(() => {

			if(onHideAction != null)
				onHideAction();

			Destroy(gameObject);
		});

		panel.Show ();
	}

	public void ReceiveGift() {
		foreach (Giftable item in gifts) {
			item.Apply ();
		}
	}
}
