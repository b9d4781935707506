/*
 * Builds a CSE_HOL_BUY_TROOP_REQ request: the troop name string, then the last count and cost
 * ints.
 */
using System;


public class CSEBuyTroopReq:MessageOutExt
{
	public CSEBuyTroopReq(String troopName, int lastCount, int cost)
	{
		this.tag = MessageExtTags.CSE_HOL_BUY_TROOP_REQ;
		this.writeHeader();
		this.writeUTF(troopName);
		this.writeInt (lastCount);
		this.writeInt(cost);
	}
}
