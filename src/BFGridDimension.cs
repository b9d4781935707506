/*
 * Sizes the UIWidget and, when present, the BoxCollider on this object so they cover every cell of
 * the UIGrid on the same object. ResetDimention multiplies one cell size by the child count along
 * the arrangement axis and keeps the other axis at one cell. The size is recomputed on start, on
 * enable, and whenever the BFGridManager on the same object reports an item change.
 */
using UnityEngine;

public class BFGridDimension : MonoBehaviour
{
	UIWidget mUIWidget;
	UIGrid grid;
	BoxCollider boxcolider;
	BFGridManager gridManager;

	void Awake()
	{
		this.mUIWidget = GetComponent<UIWidget>();
		this.grid = GetComponent<UIGrid>();
		this.boxcolider = GetComponent<BoxCollider>();
		gridManager = GetComponent<BFGridManager>();
	}

    private void OnEnable()
    {
        // Awake has already run, so gridManager is set here if the object carries one; without it,
        // the size updates only on enable and start.
        if (gridManager != null)
        {
            gridManager.RegisterItemChangeListener(OnGridItemChange);
        }
        ResetDimention();
    }

    private void OnDisable()
    {
        if (gridManager != null)
        {
            gridManager.UnregisterItemChangeListener(OnGridItemChange);
        }
    }

    private void OnGridItemChange()
    {
        ResetDimention();
    }

	void Start()
	{
        ResetDimention();
	}

    public void ResetDimention()
    {
        Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(grid.transform, true);
        if (grid.arrangement == UIGrid.Arrangement.Horizontal)
        {
            // Horizontal example: cellWidth 100, cellHeight 80 and 3 children give a 300 by 80
            // widget.
            this.mUIWidget.SetDimensions((int)grid.cellWidth * transform.childCount, (int)grid.cellHeight);
            if (boxcolider != null)
            {
                if (grid.transform.childCount == 1)
                {
                    // With one child the collider centre sits half a cell along x.
                    boxcolider.center = new Vector3(grid.cellWidth / 2, 0, 0);
                }
                else
                {
                    // The width is an int, so the halving is integer division. For 3 cells of 100:
                    // -300 / 2 + 100 = -50.
                    boxcolider.center = new Vector3((-mUIWidget.width) / 2 + grid.cellWidth, 0, 0);
                }

            }
        }
        else
        {
            this.mUIWidget.SetDimensions((int)grid.cellWidth, (int)grid.cellHeight * transform.childCount);
            if (boxcolider != null)
            {
                if (grid.transform.childCount == 1)
                {
                    boxcolider.center = new Vector3(0, grid.cellHeight / 2, 0);
                }
                else
                {
                    boxcolider.center = new Vector3(0, (-mUIWidget.height) / 2 + grid.cellHeight, 0);
                }

            }
        }
        if (boxcolider != null)
        {
            // The collider always matches the widget's new width and height, with a depth of 1.
            boxcolider.size = new Vector3(mUIWidget.width, mUIWidget.height, 1);
        }
    }
}
