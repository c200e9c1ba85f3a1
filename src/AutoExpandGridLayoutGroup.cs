/*
 * Resizes the cells once, in Start, so a fixed number of columns or rows exactly fills this
 * RectTransform after spacing and padding. The other side of each cell scales to keep the aspect
 * ratio of the cell size set beforehand, and a flexible constraint leaves the cells unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(GridLayoutGroup))]
public class AutoExpandGridLayoutGroup : MonoBehaviour
{
    GridLayoutGroup grid;

    private void Start()
    {
        grid = GetComponent<GridLayoutGroup>();

        if (grid.constraint == GridLayoutGroup.Constraint.FixedColumnCount)
        {
            RectTransform rect = gameObject.GetComponent<RectTransform>();
            // Example: width 720, two columns, spacing 20 and padding 10 on each side give (720 -
            // 20 - 10 - 10) / 2 = 340.
            var cellWidth = (rect.rect.width - grid.spacing.x * (grid.constraintCount - 1) - grid.padding.left - grid.padding.right) / grid.constraintCount;
            var height = cellWidth / grid.cellSize.x * grid.cellSize.y;
            grid.cellSize = new Vector2(cellWidth, height);
        }
        else if (grid.constraint == GridLayoutGroup.Constraint.FixedRowCount)
        {
            RectTransform rect = gameObject.GetComponent<RectTransform>();
            var cellHeight = (rect.rect.height - grid.spacing.y * (grid.constraintCount - 1) - grid.padding.top - grid.padding.bottom) / grid.constraintCount;
            var width = cellHeight / grid.cellSize.y * grid.cellSize.x;
            grid.cellSize = new Vector2(width, cellHeight);
        }
    }
}
