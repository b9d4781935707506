/// <summary>
/// Builds a CSE_HOL_SEND_JOIN_ARENA_REQ request with gems, coins and isInTutorial as three ints.
/// </summary>
public class CSEJoinArenaReq: MessageOutExt
{
	public CSEJoinArenaReq(int gems, int coins,int isInTutorial)
	{
		this.tag = MessageExtTags.CSE_HOL_SEND_JOIN_ARENA_REQ;
		this.writeHeader();
		this.writeInt (gems);
		this.writeInt(coins);
		this.writeInt(isInTutorial);
	}
}
