/*
 * Sends an element upgrade: row, column, age and cost, written in that order after the header.
 */
using RenbeDor;

public class CSEUpgradeElementReq : MessageOutExt {
	public CSEUpgradeElementReq(int row, int column, int age, int cost) : base() {
		tag = MessageExtTags.CSE_HOL_UPGRADE_ELEMENT_REQ;
		writeHeader();
		writeInt(row);
		writeInt(column);
		writeInt(age);
		writeInt(cost);
	}
}
