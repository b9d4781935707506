/*
 * Turns a click on the item's UIButton into a call to one listener with the item's index.
 * GridManager.AddItem sets that index and registers its own OnItemClick as the listener.
 */
using UnityEngine;

namespace PriraDor
{
	/// <summary>
	/// Grid item.
	/// </summary>
	public class GridItem : MonoBehaviour {

		private UIButton button;
		public OnItemClickDelegate del;
		private GridManager parentGrid;
		
		// get or set index of this grid
		public int index{get; set;}

		// awake
		public virtual void Awake()
		{
			button = GetComponent<UIButton>();
		}

		public virtual void OnEnable()
		{
			if (button != null)
			{
				UIUtils.RegisterButtonListener(button,OnButtonClick);
			}
		}

		public virtual void OnDisable()
		{
			if (button != null)
			{
				UIUtils.UnRegisterButtonListener(button,OnButtonClick);
			}
		}

		// RegisterItemClickListener
		public void RegisterItemClickListener(OnItemClickDelegate listener)
		{
			// Assignment replaces any earlier listener instead of adding to it.
			del = listener;
		}

		// UnRegisterItemClickListener
		public void UnRegisterItemClickListener(OnItemClickDelegate listener)
		{
			del -= listener;
		}

		//on button ckicked
		public virtual void OnButtonClick()
		{
			if (del != null)
			{
				// Passes the index stored on this item, which GridManager keeps equal to its list
				// position.
				del(index);
			}
		}

		// set parent grid
		public void SetParentGrid(GridManager parent)
		{
			parentGrid = parent;
		}
	}
}
