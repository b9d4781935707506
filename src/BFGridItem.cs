/*
 * Represents one cell of a BFGridManager: button clicks are reported to a single listener as this
 * item's index, and the item can ask the grid that adopted it to remove it.
 */
using UnityEngine;

public delegate void OnItemClickDelegate(int index);

public class BFGridItem : MonoBehaviour
{
	UIButton button;
	
	public int index { get; set; }
	
	public OnItemClickDelegate del;

    BFGridManager parentGrid;

	// Use this for initialization
	void Awake ()
	{
		button = GetComponent<UIButton>();
	}

	private void OnEnable()
	{
		if (button != null)
		{
			RenbeDor.BFUIUtils.RegisterButtonListener(button, OnButtonClick);
		}
	}

	private void OnDisable()
	{
		if (button != null)
		{
			RenbeDor.BFUIUtils.UnRegisterButtonListener(button, OnButtonClick);
		}
	}
	
	public void RegisterItemClickListener(OnItemClickDelegate listener)
	{
		// Assignment replaces any listener held before, so only one listener is kept at a time.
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
		if (del != null)
		{
			// Passes the index that the grid manager assigned and keeps renumbered.
			del(index);
		}
	}

    /// <summary>
    /// Returns false and does nothing until SetParentGrid has been called; otherwise the grid
    /// destroys this object.
    /// </summary>
    public bool RemoveFromGrid()
    {
        if (parentGrid != null)
        {
            parentGrid.RemoveItem(this);
            return true;
        }
        return false;
    }

    public void SetParentGrid(BFGridManager parent)
    {
        parentGrid = parent;
    }
}
