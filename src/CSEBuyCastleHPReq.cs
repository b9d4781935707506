/// <summary>
/// Builds a CSE_HOL_BUY_CASTLE_HP_REQ request with four ints: current, added, level and cost, in
/// that order.
/// </summary>
public class CSEBuyCastleHPReq: MessageOutExt
{
	public CSEBuyCastleHPReq(int current, int added, int level, int cost)
	{
		this.tag = MessageExtTags.CSE_HOL_BUY_CASTLE_HP_REQ;
		this.writeHeader();
		this.writeInt (current);
		this.writeInt (added);
		this.writeInt (level);
		this.writeInt (cost);
	}
}
