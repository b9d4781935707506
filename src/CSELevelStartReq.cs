/*
 * Builds the level-start request (level, gems, coins) for sending. It can also save the request as
 * JSON through GameSharePref, and Parse rebuilds it from that JSON later.
 */
using RenbeDor;
using System.Collections.Generic;
using JsonFx.Json;

public class CSELevelStartReq : MessageOutExt {
	public CSELevelStartReq(int level, int currentGems, int currentCoins) : base() {
		tag = MessageExtTags.CSE_HOL_LEVEL_START_REQ;
		
		writeHeader();
		
		writeInt(level);
		writeInt(currentGems);
		writeInt(currentCoins);
	}
	
	/// <summary>
	/// For example, level 3, gems 10 and coins 5 give {"tag" : 16,"level" : 3,"gems" : 10,"coins" :
	/// 5}. The key names must match the ones Parse reads.
	/// </summary>
	public static void SaveJson(int level, int currentGems, int currentCoins) {
		string json = @"{""tag"" : " + MessageExtTags.CSE_HOL_LEVEL_START_REQ 
			+ @",""level"" : " + level 
			+ @",""gems"" : " + currentGems 
			+ @",""coins"" : " + currentCoins + @"}";
		GameSharePref.SaveRequest(json);
	}
	
	public static CSELevelStartReq Parse(string json) {
		Dictionary<string, object> values = JsonReader.Deserialize<Dictionary<string, object>>(json);
		int level = (int)values["level"];
		int currentGems = (int)values["gems"];
		int currentCoins = (int)values["coins"];
		return new CSELevelStartReq(level, currentGems, currentCoins);
	}
}
