using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Spreads grid spacing so cells fill the rect, clamped between minSpacing and maxSpacing.
/// </summary>
public class GridLayoutAdjuster : MonoBehaviour
{
    public GridLayoutGroup grid;
    public float minSpacing;
    public float maxSpacing;

    void Awake()
    {
        RectTransform rt = grid.GetComponent<RectTransform>();
        int TotalObj = rt.childCount;
        /* horizontal Count */
        int hC = grid.constraintCount;
        /* vertical count, a part-filled last row included */
        int vC = (TotalObj + hC - 1) / hC;
        float spacingW, spacingH;
        if (hC > 1)
        {
            // Free width divided by the gaps: width 500, 3 cells of 100, padding 20 gives 180/2 =
            // 90.
            spacingW = (rt.sizeDelta.x - (hC * grid.cellSize.x) - (grid.padding.left + grid.padding.right)) / (hC - 1);
            /* Must clamp in case width is too short */
            spacingW = Mathf.Clamp(spacingW, minSpacing, maxSpacing);
        }
        else
        {
            // With one column there is no gap to fill.
            spacingW = 0;
        }
        if (vC > 1)
        {
            spacingH = (rt.sizeDelta.y - (vC * grid.cellSize.y) - (grid.padding.top + grid.padding.bottom)) / (vC - 1);
            /* Must clamp in case height is too short */
            spacingH = Mathf.Clamp(spacingH, minSpacing, maxSpacing);
        }
        else
        {
            spacingH = 0;
        }
        grid.spacing = new Vector2(spacingW, spacingH);
    }
}
