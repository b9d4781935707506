using System;

namespace RenbeDor
{
	/// <summary>
	/// Scratch-card top-up option of the shop list (SCShopListRsp), in the order it is read.
	/// </summary>
	public class CardItem{
		public int cardValue;
		public int manaValue;
		public String name;
		public String description;
		
		public CardItem (int cardValue, int manaValue, String name, String description){
			this.cardValue = cardValue;
			this.manaValue = manaValue;
			this.name = name;
			this.description = description;
		}
	}
}
