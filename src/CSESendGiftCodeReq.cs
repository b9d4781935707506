/*
 * Sends a gift code as the single string after the header.
 */
using RenbeDor;

public class CSESendGiftCodeReq : MessageOutExt {
	public CSESendGiftCodeReq(string code) : base() {
		tag = MessageExtTags.CSE_HOL_SEND_GIFT_CODE_REQ;
		writeHeader();
		writeUTF(code);
	}
}
