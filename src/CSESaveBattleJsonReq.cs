/*
 * Sends a battle JSON string as the single payload field.
 */
using RenbeDor;

public class CSESaveBattleJsonReq : MessageOutExt {
	public CSESaveBattleJsonReq(string json) : base() {
		tag = MessageExtTags.CSE_HOL_SAVE_BATTLE_JSON_REQ;
		writeHeader();
		writeUTF(json);
	}
}
