/*
 * Fades this UI element to 30% opacity while a Player- or Shield-tagged collider is inside its 2D
 * trigger. Any such exit restores full opacity, even if another such collider is still inside.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
public class ScreenImpediment : MonoBehaviour
{
    CanvasGroup canvasGroup;

    private void Start()
    {
        canvasGroup = GetComponent<CanvasGroup>();
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.CompareTag("Player") || col.gameObject.CompareTag("Shield"))
        {
            //Change alpha to transparet
            canvasGroup.alpha = 0.3f;
        }
    }

    private void OnTriggerExit2D(Collider2D col)
    {
        if (col.gameObject.CompareTag("Player") || col.gameObject.CompareTag("Shield"))
        {
            //Restore alpha to opaque
            canvasGroup.alpha = 1f;
        }
    }

}
