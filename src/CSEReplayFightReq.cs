/*
 * Sends a replay request whose only field is the battle ID.
 */
using RenbeDor;

public class CSEReplayFightReq : MessageOutExt {
	public CSEReplayFightReq(int battleId) : base() {
		tag = MessageExtTags.CSE_HOL_REPLAY_FIGHT_REQ;
		writeHeader();
		writeInt(battleId);
	}
}
