/*
 * Sends a gem/coin spend with a description. It can also queue the request as JSON through
 * GameSharePref, and Parse rebuilds it from that JSON.
 */
using RenbeDor;
using System.Collections.Generic;
using JsonFx.Json;

public class CSEUseGemCoinsReq : MessageOutExt {
	public CSEUseGemCoinsReq(int gems, int coins, string desc) : base() {
		tag = MessageExtTags.CSE_HOL_USE_GEM_COIN_REQ;
		writeHeader();
		writeInt(gems);
		writeInt(coins);
		writeUTF(desc);
	}
	
	/// <summary>
	/// desc goes between quotes exactly as given. For example, gems 5, coins 0 and desc x give
	/// {"tag" : 6,"gems" : 5,"coins" : 0,"desc" : "x"}.
	/// </summary>
	public static void SaveJson(int gems, int coins, string desc) {
		string json = @"{""tag"" : " + MessageExtTags.CSE_HOL_USE_GEM_COIN_REQ 
			+ @",""gems"" : " + gems 
			+ @",""coins"" : " + coins
			+ @",""desc"" : """ + desc + @"""}";
		GameSharePref.SaveRequest(json);
	}
	
	public static CSEUseGemCoinsReq Parse(string json) {
		Dictionary<string, object> values = JsonReader.Deserialize<Dictionary<string, object>>(json);
		int gems = (int)values["gems"];
		int coins = (int)values["coins"];
		string desc = (string)values["desc"];
		return new CSEUseGemCoinsReq(gems, coins, desc);
	}
}
