using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// On/off button: SetSelected only shows the state; a tap on the button (the one on this object
/// when none is set) flips it and raises onValueChanged with the new state.
/// </summary>
public class UIToggle : MonoBehaviour {
    public Button button;
    public GameObject onObject;
    public GameObject offObject;
    public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

    private bool selected;

    void Awake() {
        if (button == null) {
            button = GetComponent<Button>();
        }
        button.onClick.AddListener(Flip);
    }

    public void SetSelected(bool selected) {
        this.selected = selected;
        onObject.SetActive(selected);
        offObject.SetActive(!selected);
    }

    private void Flip() {
        SetSelected(!selected);
        onValueChanged.Invoke(selected);
    }
}
