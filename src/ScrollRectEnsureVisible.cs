/*
 * Scrolls a horizontal ScrollRect so that a given item lines up with the scroll rect's local
 * origin, clamped to the content's extent. Both components are looked up on first use.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
public class ScrollRectEnsureVisible : MonoBehaviour {
    ScrollRect scroll;
    RectTransform scrollTransform;

    public void CenterToItem(RectTransform obj)
    {
        if (scroll.IsNull())
        {
            scroll = GetComponent<ScrollRect>();
            
        }
        if (scrollTransform.IsNull())
            scrollTransform = GetComponent<RectTransform>();

        // Example: an item at local x 300 with content at -100 gives x = -400, which moves the
        // content 300 further left.
        float x = -scrollTransform.InverseTransformPoint(obj.position).x;
        x += scroll.content.anchoredPosition.x;
        x = Mathf.Min(0, x);
        x = Mathf.Max(-scroll.content.sizeDelta.x + 720, x);
        scroll.content.anchoredPosition = new Vector2(x, scroll.content.anchoredPosition.y);
    }
}
