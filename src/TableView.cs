/*
 * A ScrollRect whose content is rebuilt from an adapter. It removes the current children, asks for
 * the item count, then parents each returned cell under content.
 */
using UnityEngine;
using UnityEngine.UI;

public class TableView : ScrollRect
{
    public void SetAdapter(TableViewAdapter adapter)
    {
        foreach (Transform child in content) {
            Destroy(child.gameObject);
        }
        int n = adapter.numberOfItems();
        for (int i = 0; i < n; i++)
        {
            RectTransform item = adapter.cellAtIndex(i);
            // false keeps each cell's local layout inside content.
            item.SetParent(content, false);
        }
    }
}
