/*
 * Sends a magic-use request by ID, and can queue it as JSON for Parse to rebuild later.
 */
using RenbeDor;
using System.Collections.Generic;
using JsonFx.Json;

public class CSEUseMagicReq : MessageOutExt {
	public CSEUseMagicReq(int magicId) : base() {
		tag = MessageExtTags.CSE_HOL_USE_MAGIC;
		writeHeader();
		writeInt(magicId);
	}
	
	/// <summary>
	/// magicId 7 gives {"tag" : 2,"magicId" : 7}, which is the shape Parse expects.
	/// </summary>
	public static void SaveJson(int magicId) {
		string json = @"{""tag"" : " + MessageExtTags.CSE_HOL_USE_MAGIC 
			+ @",""magicId"" : " + magicId + @"}";
		GameSharePref.SaveRequest(json);
	}
	
	public static CSEUseMagicReq Parse(string json) {
		Dictionary<string, object> values = JsonReader.Deserialize<Dictionary<string, object>>(json);
		int magicId = (int)values["magicId"];
		return new CSEUseMagicReq(magicId);
	}
}
