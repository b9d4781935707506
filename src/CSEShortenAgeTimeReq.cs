/*
 * Sends an age time-shortening request: age, current, offset and cost, written in that order after
 * the header.
 */
using RenbeDor;

public class CSEShortenAgeTimeReq : MessageOutExt {
	private int age;
	private int current;
	private int offset;
	private int cost;
	
	public CSEShortenAgeTimeReq(int age, int current, int offset, int cost) : base() {
		tag = MessageExtTags.CSE_HOL_SHORTEN_AGE_TIME_REQ;
		writeHeader();
		writeInt(age);
		writeInt(current);
		writeInt(offset);
		writeInt(cost);
	}
}
