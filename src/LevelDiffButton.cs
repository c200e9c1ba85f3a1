/*
 * Holds the look of one difficulty button. Setting isDisable dims image to half alpha or restores
 * it to white. Setting isSelected shows or hides selectImage and, when an Animator is assigned,
 * sets its "select" flag.
 */
using UnityEngine;
using UnityEngine.UI;


public class LevelDiffButton : MonoBehaviour {
    public Image selectImage;

    public Vector3 selectPosition;

    private bool _isDisable = false;
    public bool isDisable {
        get {
            return _isDisable;
        }

        set {
            _isDisable = value;

            if(value) {
                image.color = new Color(1, 1, 1, 0.5f);
            } else {
                image.color = Color.white;
            }
        }
    }

    private bool _isSelected = false;
    public bool isSelected {
        get {
            return _isSelected;
        }
        set {
            _isSelected = value;
            selectImage.gameObject.SetActive(value);

            if(anim != null) {
                anim.SetBool("select", value);
            }
        }
    }

    public Image image;
    public Animator anim;
}
