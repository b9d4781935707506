/*
 * Wraps one grid cell: clicks on the cell's UIButton are forwarded to a single listener as the
 * cell's index, and the cell can ask the grid that owns it to remove it. Awake must find the
 * button before OnEnable and OnDisable attach and detach the button handler, so clicks arrive only
 * while the cell is enabled.
 */
using UnityEngine;

public class DGridItem : MonoBehaviour {
    private UIButton button;
    public OnItemClickDelegate del;
    private DGridManager parentGrid;

    /* PUBLIC METHODS */
    public int index {get;set;}

    void Awake()
    {
        button = GetComponent<UIButton>();
    }

    void OnEnable()
    {
        if(button != null)
        {
            PriraDor.UIUtils.RegisterButtonListener(button, OnButtonClick);
        }
    }

    protected virtual void OnDisable()
    {
        if(button != null)
        {
            PriraDor.UIUtils.UnRegisterButtonListener(button, OnButtonClick);
        }
    }

    public void RegisterItemClickListener(OnItemClickDelegate listener)
    {
        // Plain assignment replaces any listener already held instead of adding another.
        del = listener;
    }

    /// <summary>
    /// Clears the listener when it is the one held.
    /// </summary>
    public void UnRegisterItemClickListener(OnItemClickDelegate listener)
    {
        del -= listener;
    }

    public virtual void OnButtonClick()
    {
        // The index sent is whatever the owning grid last assigned, so it shifts after earlier
        // items are removed.
        if(del != null)
            del(this.index);
    }

    //remove this item from gird
    public bool RemoveFromGrid()
    {
        // Stays false for an item that never went through DGridManager.AddItem, since only that
        // sets the parent grid.
        if(parentGrid != null)
        {
            parentGrid.RemoveItem(this);
            return true;
        }
        return false;
    }

    public void SetParentGrid(DGridManager parent)
    {
        parentGrid = parent;
    }
}
