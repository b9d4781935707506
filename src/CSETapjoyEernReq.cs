/*
 * Sends an earn request: the coin amount first, then the reason string.
 */
using RenbeDor;

public class CSETapjoyEernReq : MessageOutExt {
	public CSETapjoyEernReq(int coin, string reason) : base() {
		tag = MessageExtTags.CSE_HOL_TAPJOY_EARN_REQ;
		writeHeader();
		writeInt(coin);
		writeUTF(reason);
	}
}
