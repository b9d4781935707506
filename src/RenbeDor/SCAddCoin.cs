/*
 * Reads a coin amount and, on execute, adds it to the "TotalCoins" player pref and saves; 100
 * stored plus 25 gives 125.
 */
using UnityEngine;

namespace RenbeDor
{
	public class SCAddCoin : MessageIn{
		private int coin;
	   	private int totalCoin;

		public SCAddCoin(byte[] data) : base(data) {
	    	coin = readInt();
		}

		public override void execute () {
		   	totalCoin = PlayerPrefs.GetInt("TotalCoins");
		   	totalCoin += coin;
		   	PlayerPrefs.SetInt("TotalCoins", totalCoin);
		   	PlayerPrefs.Save();
		}
	}
}
