/*
 * Sends troop JSON, and can queue it through GameSharePref for resending.
 */
using RenbeDor;
using JsonFx.Json;

public class CSESaveTroopJsonReq : MessageOutExt {
	public CSESaveTroopJsonReq(string troopJson) : base() {
		tag = MessageExtTags.CSE_HOL_SAVE_TROOP_JSON_REQ;
		writeHeader();
		writeUTF(troopJson);
	}
	
	/// <summary>
	/// troopJson is inserted without quotes, so it must already be a valid JSON value.
	/// </summary>
	public static void SaveJson(string troopJson) {
		string json = @"{""tag"" : " + MessageExtTags.CSE_HOL_SAVE_TROOP_JSON_REQ 
			+ @",""troopJson"" : " + troopJson + "}";
		GameSharePref.SaveRequest(json);
	}
	
	/// <summary>
	/// The json argument is not read; the troop JSON comes from GameSharePref.GetTroopPowerJson()
	/// at parse time.
	/// </summary>
	public static CSESaveTroopJsonReq Parse(string json) {
		string troopJson = GameSharePref.GetTroopPowerJson();
		return new CSESaveTroopJsonReq(troopJson);
	}
}
