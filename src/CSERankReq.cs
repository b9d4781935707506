/*
 * Sends a rank request with no payload after the header.
 */
using RenbeDor;

public class CSERankReq : MessageOutExt {
	public CSERankReq() : base() {
		tag = MessageExtTags.CSE_HOL_RANK_REQ;
		writeHeader();
	}
}
