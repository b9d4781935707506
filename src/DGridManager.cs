/*
 * Keeps an ordered list of DGridItem cells under a UIGrid, gives each cell its list position as
 * its index, and relays cell clicks to its own multicast listeners. Awake adopts the grid's
 * existing children in child order and lays them out once. AddItem parents, numbers and wires a
 * cell. RemoveItem unhooks, renumbers and destroys it, then leaves the layout to the grid's next
 * update.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DGridManager : MonoBehaviour 
{
	public System.Collections.ArrayList listItem = new System.Collections.ArrayList ();

	private OnItemClickDelegate iClickDel;
	private OnItemChangeDelegate iChangeDel;

	private UIGrid grid;
	private Vector3 iniPos;
	private Transform trans;

	public UIWidget.Pivot pivot = UIWidget.Pivot.Center;
	private bool turningGridPos = true;

	void Awake(){
		grid = this.GetComponent<UIGrid> ();
		Transform parentTrans = grid.gameObject.transform;
		int childCount = parentTrans.childCount;
		for(int i=0; i<childCount; i++){
			DGridItem item = parentTrans.GetChild(i).GetComponent<DGridItem>();
			AddItem(item, false);
		}
		// Adds in the loop pass false, so a single Reposition lays out all adopted children.
		grid.Reposition ();

		iniPos = this.transform.position;
		trans = this.transform;
	}

	public UIGrid Grid{
		get{ 
			return grid; 
		}
	}

	public int Size {
		get {
			return listItem.Count;
		}
	}

	public float CellWidth {
		get {
			return grid.cellWidth;
		}
	}

	public float CellHeight {
		get {
			return grid.cellHeight;
		}
	}

	void Update () {

	}
	
	public void RegisterItemClickListener(OnItemClickDelegate listener){
		if (listener != null) {
			iClickDel += listener;
		}
	}
	
	public void UnregisterItemClickListener(OnItemClickDelegate listener){
		if (listener != null) {
			iClickDel -= listener;
		}
	}
	
	public void RegisterItemChangeListener(OnItemChangeDelegate listener){
		if (listener != null) {
			iChangeDel += listener;
		}
	}
	
	public void UnregisterItemChangeListener(OnItemChangeDelegate listener){
		if (listener != null) {
			iChangeDel -= listener;
		}
	}

	public DGridItem GetItem(int index){
		// An index outside 0 to Size - 1 makes the ArrayList throw ArgumentOutOfRangeException.
		return (DGridItem)listItem [index];
	}

	public DGridItem AddItem(GameObject itemGo, bool isReposition){
		// Only the copy is added, so the prefab passed in is left untouched.
		GameObject goCard = Instantiate (itemGo) as GameObject;
		DGridItem item = goCard.GetComponent<DGridItem> ();
		AddItem (item,isReposition);
		return item;
	}

	public void AddItem(DGridItem item, bool isReposition){
		Transform itemTrans = item.gameObject.transform;
		itemTrans.parent = grid.transform;
		// Setting Transform.parent keeps the world scale, so the local scale is reset to make the
		// cell match the grid's scale.
		itemTrans.localScale = Vector3.one;
		// The index is the list count at insertion time. Removing an item renumbers the others,
		// so indexes stay 0 to Size - 1.
		item.index = listItem.Count;
		listItem.Add (item);
		// Each cell reports to OnItemClick, which passes the index on to every listener registered
		// with the grid.
		item.RegisterItemClickListener (OnItemClick);
		item.SetParentGrid (this);

		if (isReposition) {
			grid.Reposition();
		}
	}

	public void RemoveItem(DGridItem item){
		item.UnRegisterItemClickListener (OnItemClick);
		listItem.Remove (item);
		// For example, removing B from [A0, B1, C2] leaves [A0, C1].
		for (int i = 0; i < listItem.Count; i++) {
			((DGridItem)listItem [i]).index = i;
		}
		Destroy (item.gameObject);
		// Sets a flag instead of calling Reposition, so the layout happens on the grid's next
		// update, after the destroyed object is gone.
		grid.repositionNow = true;
	}

    public void OnItemClick(int index)
	{
	    if(iClickDel != null)
	        iClickDel(index);
	}
}
