using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A screen or popup: Show activates it and raises onShow; Hide raises onHide and deactivates it.
/// </summary>
public class UIController : MonoBehaviour {
    public UnityEvent onShow = new UnityEvent();
    public UnityEvent onHide = new UnityEvent();

    public void Show() {
        gameObject.SetActive(true);
        onShow.Invoke();
    }

    public void Hide() {
        onHide.Invoke();
        gameObject.SetActive(false);
    }
}
