using UnityEngine;

/// <summary>
/// Supplies the cells of a TableView.
/// </summary>
public interface TableViewAdapter
{
    int numberOfItems();
    RectTransform cellAtIndex(int index);
}
