/*
 * A Toggle subclass with text and background references and an isHighlight flag whose setter shows
 * or hides highlightImage.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MyToggle : Toggle {
    public Text mainText;
    public Image backgroundImage;

    private bool _isHighlight;
    public bool isHighlight {
        get {
            return _isHighlight;
        }
        set {
            _isHighlight = value;
            highlightImage.gameObject.SetActive(value);
        }
    }

    public Image highlightImage;
}
