/*
 * Message popup with a title, a description, an optional action button and a close button,
 * destroyed once its panel hides. Show configures everything and posts popup show and hide events
 * through EventDispatcher. It also runs the caller's callback on hide.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class InfoPopup : MonoBehaviour {
	public UIController panel;
	[SerializeField]
	private Text titleText;
	[SerializeField]
	private Text descriptionText;
	[SerializeField]
	private MyButton customButton;
	[SerializeField]
	private Button closeButton;

	public void Show(string title = "CONGRATS!", string description = "You got a gift", Action customAction = null, string customButtonText = "GET", Action onHideAction = null, bool disableClose = false) {
		titleText.text = title;
		descriptionText.text = description;
		titleText.gameObject.SetActive (title.Length > 0);
		descriptionText.gameObject.SetActive (description.Length > 0);

		// A null customAction hides the custom button entirely. Otherwise the button runs the
		// action on click.
		if (customAction != null) {
			customButton.gameObject.SetActive (true);
			customButton.mainText.text = customButtonText;
			customButton.onClick.AddListener (() => {
				customAction ();
			});
		} else {
			customButton.gameObject.SetActive (false);
		}

		panel.onHide.AddListener(() => {

			EventDispatcher.Instance.PostEvent(EventID.OnNewPopupHide, panel.gameObject);

			if(onHideAction != null)
				onHideAction();
			
			Destroy(gameObject);
		});

		panel.Show();

		// With disableClose there is no close button and the custom button does not hide the
		// panel. No show event is posted, although the hide event still is.
		if (disableClose) {
			closeButton.gameObject.SetActive (false);
		} else {
			closeButton.gameObject.SetActive (true);
			customButton.onClick.AddListener (() => {
				panel.Hide ();
			});
			EventDispatcher.Instance.PostEvent(EventID.OnNewPopupShow, panel.gameObject);
		}
	}
}
