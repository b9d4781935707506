/*
 * Keeps the BFGridItem children of the UIGrid in listItem, where an item's position is its index.
 * Item clicks are relayed to the click listeners as that index. Each add or remove marks the grid
 * for repositioning, notifies the change listeners, then moves this object back to its starting
 * position and shifts it so that a centred grid stays centred. Awake adopts children already
 * present, so every child must carry a BFGridItem.
 */
using UnityEngine;
using System.Collections;
using System;

public delegate void OnItemChangeDelegate();

public class BFGridManager : MonoBehaviour
{
	OnItemClickDelegate iClickDel;
	OnItemChangeDelegate iChangeDel;

	UIGrid grid;

	/// <summary>
	/// The list order defines each item's index, so reordering it by hand breaks the indices passed
	/// to click listeners.
	/// </summary>
	public ArrayList listItem = new ArrayList();

    bool turningGridPos = true;

	Vector3 iniPos;

    public UIWidget.Pivot pivot = UIWidget.Pivot.Center;

	// Use this for initialization
	void Awake ()
	{
		grid = GetComponent<UIGrid>();

		Transform trans = grid.gameObject.transform;

		// Captured before the initial items are added, as their recentring starts from it.
		iniPos = transform.position;

		for(int i = 0; i < trans.childCount; i++)
		{
			BFGridItem item = trans.GetChild(i).GetComponent<BFGridItem>();
			// GetComponent yields null for a child without BFGridItem, and AddItem then throws
			// when it dereferences the item.
			AddItem(item);
		}
	}

	public UIGrid Grid
	{
		get
		{
			return grid;
		}
	}

	public int Size
	{
		get
		{
			return listItem.Count;
		}
	}

	public float CellWidth
	{
		get
		{
			return grid.cellWidth;
		}
	}

	public float CellHeight
	{
		get
		{
			return grid.cellHeight;
		}
	}

	// Update is called once per frame
	void Update () {
	}

	public void RegisterItemClickListener(OnItemClickDelegate listener)
	{
		if(listener != null){
			// Null listeners are ignored by all four register and unregister methods.
			iClickDel += listener;
		}
	}
	
	public void UnregisterItemClickListener(OnItemClickDelegate listener)
	{
		if(listener != null){
			iClickDel -= listener;
		}
	}

	public void RegisterItemChangeListener(OnItemChangeDelegate listener)
	{
		if(listener != null){
			iChangeDel += listener;
		}
	}
	
	public void UnregisterItemChangeListener(OnItemChangeDelegate listener)
	{
		if(listener != null){
			iChangeDel -= listener;
		}
	}

	public BFGridItem GetItem(int index)
	{
		// An index outside the list throws an ArgumentOutOfRangeException.
		return (BFGridItem)listItem[index];
	}

	public BFGridItem AddItem(GameObject itemGo)
	{
        // The copy is spawned at the grid's position with no rotation, then adopted like any
        // existing child.
        GameObject go = (GameObject)Instantiate(itemGo, grid.transform.position, Quaternion.Euler(Vector3.zero));

        BFGridItem item = go.GetComponent<BFGridItem>();

        AddItem(item);

        return item;
	}

	public void AddItem(BFGridItem item)
	{
		Transform trans = item.gameObject.transform;

		trans.parent = grid.transform;
		
		trans.localScale = Vector3.one;

		// The item's place in the list; RemoveItem renumbers the items after a removed one.
		item.index = listItem.Count;

		listItem.Add(item);

		item.RegisterItemClickListener(OnItemClick);

		// Tells the UIGrid to lay out its children again.
		grid.repositionNow = true;

        item.SetParentGrid(this);

        Reposition();
	}

	public void RemoveItem(BFGridItem item)
	{
		item.UnRegisterItemClickListener(OnItemClick);

		listItem.Remove(item);

		for (int i = 0; i < listItem.Count; i++)
		{
			((BFGridItem)listItem[i]).index = i;
		}

        // Destroy is deferred to frame end, so the child leaves the grid transform now, before
        // the listener call below counts its children.
        item.gameObject.transform.parent = null;
        Destroy(item.gameObject);

        grid.repositionNow = true;

        Reposition();
	}

	/// <summary>
	/// Change listeners run first, so a BFGridDimension resizes before this object moves.
	/// </summary>
	void Reposition()
	{
		if (iChangeDel != null)
		{
			iChangeDel();
		}


		// Going back to the position captured in Awake before each shift stops the shifts from
		// adding up over repeated adds and removes.
		transform.position = iniPos;

		Vector3 pos = transform.localPosition;

        if (pivot == UIWidget.Pivot.Center)
        {
            if (grid.arrangement == UIGrid.Arrangement.Horizontal)
            {
                // Example: maxPerLine 5, 3 items and cellWidth 100 give x + (5 - 3) * 100 / 2 = x
                // + 100. More items than maxPerLine give a negative shift. The Top pivot and every
                // other pivot leave the position unshifted.
                pos.x += (grid.maxPerLine - listItem.Count) * (grid.cellWidth) / 2;
            }
            else
            {
                pos.y += (grid.maxPerLine - listItem.Count) * (grid.cellHeight) / 2;
            }
        }
        else if (pivot == UIWidget.Pivot.Top)
        {
            
        }
		
		transform.localPosition = pos;
	}
	
	public void OnItemClick(int index)
	{
		if (iClickDel != null)
		{
			iClickDel(index);
		}

	}
}
