/*
 * Sends an element unlock: row, column, age, opened-element count and cost, in that order.
 */
using RenbeDor;

public class CSEUnlockElementReq : MessageOutExt {
	public CSEUnlockElementReq(int row, int column, int age, int openedElementCount, int cost) : base() {
		tag = MessageExtTags.CSE_HOL_UNLOCK_ELEMENT_REQ;
		writeHeader();
		writeInt(row);
		writeInt(column);
		writeInt(age);
		writeInt(openedElementCount);
		writeInt(cost);
	}
}
