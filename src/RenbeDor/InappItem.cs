using System;

namespace RenbeDor
{
	/// <summary>
	/// In-app purchase option of the shop list (SCShopListRsp), in the order it is read.
	/// </summary>
	public class InappItem{
		public String sku;
		public String price;
		public String description;
		
		public InappItem (String sku, String price, String description){
			this.sku = sku;
			this.price = price;
			this.description = description;
		}
	}
}
