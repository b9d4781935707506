/*
 * Sends the new account full name as the only field after the header.
 */
using RenbeDor;

public class CSEUpdateAccountFullnameReq : MessageOutExt {
	public CSEUpdateAccountFullnameReq(string fullname) : base() {
		tag = MessageExtTags.CSE_HOL_UPDATE_ACCOUT_FULLNAME_REQ;
		writeHeader();
		writeUTF(fullname);
	}
}
