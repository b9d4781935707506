/*
 * Holds one SMS shop entry. SCShopListRsp fills it from two ints and three strings, read in
 * constructor-argument order.
 */
using System;

namespace RenbeDor
{
	public class SMSItem{
		public int smsValue;
		public int manaValue;
		public String dest;
		public String content;
		public String description;
		
		public SMSItem (int smsValue, int manaValue, String dest, String content, String description){
			this.smsValue = smsValue;
			this.manaValue = manaValue;
			this.dest = dest;
			this.content = content;
			this.description = description;
		}
	}
}
