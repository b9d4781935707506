/*
 * Sends a play start with the gem count, then the coin count.
 */
using RenbeDor;

public class CSEStartPlayReq : MessageOutExt {
	public CSEStartPlayReq(int gems, int coins) : base() {
		tag = MessageExtTags.CSE_HOL_START_PLAY_REQ;
		writeHeader();
		writeInt(gems);
		writeInt(coins);
	}
}
