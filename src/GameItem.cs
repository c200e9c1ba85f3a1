/*
 * UI tile for one item that shows a text and an image, with three overlay states. Each flag
 * property stores its value and activates or deactivates a matching GameObject, so setting the
 * flag is what shows or hides that overlay.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameItem : MonoBehaviour {
	public Text mainText;
	public Image itemImage;

	public GameObject highlightObject;
	private bool _isHighlight;

	public GameObject selectedObject;
	private bool _isSelected;

	public GameObject unavailableObject;
	private bool _isUnavailable;

	public bool isHighlight {
		get {
			return _isHighlight;
		}
		set {
			_isHighlight = value;
			highlightObject.SetActive (value);
		}
	}

	public bool isSelected {
		get {
			return _isSelected;
		}
		set {
			_isSelected = value;
			selectedObject.SetActive (value);
		}
	}

	public bool isUnavailable {
		get {
			return _isUnavailable;
		}
		set {
			_isUnavailable = value;
			unavailableObject.SetActive (value);
		}
	}
}
