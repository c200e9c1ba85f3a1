/*
 * Fires the animator's isOn trigger when shown.
 */
using UnityEngine;

public class EndStar : MonoBehaviour {
    public Animator animator;

    public void Show(bool isOn) {
        animator.SetTrigger("isOn");
    }
}
