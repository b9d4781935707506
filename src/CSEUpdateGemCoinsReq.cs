/*
 * Sends gem and coin totals as two ints, gems first.
 */
using RenbeDor;

public class CSEUpdateGemCoinsReq : MessageOutExt {
	public CSEUpdateGemCoinsReq(int gems, int coins) : base() {
		tag = MessageExtTags.CSE_HOL_UPDATE_GEM_COINS_REQ;
		writeHeader();
		writeInt(gems);
		writeInt(coins);
	}
}
