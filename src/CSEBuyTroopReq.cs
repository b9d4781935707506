using System;


public class CSEBuyTroopReq:MessageOutExt
{
	public CSEBuyTroopReq(String troopName, int lastCount, int cost)
	{
		this.tag = 61445;
		this.writeHeader();
		this.writeUTF(troopName);
		this.writeInt (lastCount);
		this.writeInt(cost);
	}
}
