/*
 * Sends a revenge request whose only field is the battle ID.
 */
using RenbeDor;

public class CSERevengeFightReq : MessageOutExt {
	public CSERevengeFightReq(int battleId) : base() {
		tag = MessageExtTags.CSE_HOL_REVENGE_FIGHT_REQ;
		writeHeader();
		writeInt(battleId);
	}
}
