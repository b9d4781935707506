public class CSEBuyCastleHPReq: MessageOutExt
{
	public CSEBuyCastleHPReq(int current, int added, int level, int cost)
	{
		this.tag = 61447;
		this.writeHeader();
		this.writeInt (current);
		this.writeInt (added);
		this.writeInt (level);
		this.writeInt (cost);
	}
}
