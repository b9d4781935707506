using UnityEngine;
using System.Collections;

namespace PriraDor
{	
	/// <summary>
	/// Holds the grid's items in insertion order and relays item clicks and list changes to
	/// multicast listeners.
	/// </summary>
	public class GridManager:MonoBehaviour {

		public ArrayList listItem = new ArrayList();
		private OnItemClickDelegate iClickDel;
		private OnItemChangeDelegate iChangeDel;
		public UIWidget.Pivot pivot = UIWidget.Pivot.Center;
		private Vector3 iniPos;
		private bool turningGridPos = true;
		private Transform trans;

		private void Awake()
		{
			trans = transform;

			// repositon if existing children
			for (int i = 0; i < trans.childCount; i++)
			{
				// Children without a GridItem component yield null, which AddItem then
				// dereferences.
				GridItem gridItem = trans.GetChild(i).GetComponent<GridItem>();
				AddItem(gridItem);
			}

			// store pos
			iniPos = transform.position;
		}

		/// <summary>
		/// Gets the size.
		/// </summary>
		/// <value>The size.</value>
		public int Size
		{
			get
			{
				return listItem.Count;
			}
		}

		/// <summary>
		/// Registers the item click listener.
		/// </summary>
		/// <param name="listener">Listener.</param>
		public void RegisterItemClickListener(OnItemClickDelegate listener)
		{
			if (listener != null)
			{
				// Adding the same listener twice makes it fire twice per click.
				iClickDel += listener;
			}
		}
		
		/// <summary>
		/// Unregisters the item click listener.
		/// </summary>
		/// <param name="listener">Listener.</param>
		public void UnregisterItemClickListener(OnItemClickDelegate listener)
		{
			if (listener != null)
			{
				iClickDel -= listener;
			}
		}

		/// <summary>
		/// Registers the item change listener.
		/// </summary>
		/// <param name="listener">Listener.</param>
		public void RegisterItemChangeListener(OnItemChangeDelegate listener)
		{
			if (listener != null)
			{
				iChangeDel += listener;
			}
		}
		
		/// <summary>
		/// Unregisters the item change listener.
		/// </summary>
		/// <param name="listener">Listener.</param>
		public void UnregisterItemChangeListener(OnItemChangeDelegate listener)
		{
			if (listener != null)
			{
				iChangeDel -= listener;
			}
		}

		/// <summary>
		/// Gets the item.
		/// </summary>
		/// <returns>The item.</returns>
		/// <param name="index">Index.</param>
		public GridItem GetItem(int index)
		{
			return (GridItem)listItem[index];
		}

		/// <summary>
		/// Adds the item.
		/// </summary>
		/// <returns>The item.</returns>
		/// <param name="itemGo">Item go.</param>
		public GridItem AddItem(GameObject itemGo) 
		{
			// The prefab is cloned at the grid's position and reparented with unit scale so the
			// UIGrid layout controls placement.
			GameObject go = (GameObject)GameObject.Instantiate(itemGo, trans.position,Quaternion.Euler(Vector3.zero));
			GridItem item = go.GetComponent<GridItem>();

			Transform itemTrans = item.gameObject.transform;
			itemTrans.parent = trans;
			itemTrans.localScale = Vector3.one;

			GetComponent<UIGrid>().repositionNow = true;

			// add item
			AddItem(item);

			return item;
		}	

		
		/// <summary>
		/// Adds the item. Call by other game
		/// </summary>
		/// <returns>The item.</returns>
		/// <param name="itemGo">Item go.</param>
		public void AddItem(GridItem item) 
		{
			// The index is the position at insertion time; RemoveItem renumbers the items after a
			// removed one, so indices keep matching list positions.
			item.index = listItem.Count;
			listItem.Add(item);							
			item.RegisterItemClickListener(OnItemClick);
			Reposition();
		}
		
		// Removes the item.
		public void RemoveItem(GridItem item) 
		{					
			item.UnRegisterItemClickListener(OnItemClick);
			// The item is removed from the list before being destroyed so Size and the change
			// event already reflect the removal.
			listItem.Remove(item);		
			for (int i = 0; i < listItem.Count; i++)
			{
				((GridItem)listItem[i]).index = i;
			}
			Destroy(item.gameObject);
			Reposition();
		}

		// Reposition grid
		private void Reposition()
		{
			// call event change
			if (iChangeDel != null)
			{
				iChangeDel();
			}
		}
		
		// on item clicked
		public void OnItemClick(int index)
		{
			// call when item clicked
			if (iClickDel != null)
			{
				iClickDel(index);
			}
		}

		// remove all item in this grid
		public void RemoveAllItem()
		{
			// Always removes the first entry until the list is empty.
			while (listItem.Count > 0)
			{
				RemoveItem((GridItem)listItem[0]);
			}
		}
	}
}
