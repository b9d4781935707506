/*
 * Sends a fight start with the opponent's user ID and the stamina value.
 */
using RenbeDor;

public class CSEStartFightReq : MessageOutExt {
	public CSEStartFightReq(int oppUserId, int stamina) : base() {
		tag = MessageExtTags.CSE_HOL_START_FIGHT_REQ;
		writeHeader();
		writeInt(oppUserId);
		writeInt(stamina);
	}
}
