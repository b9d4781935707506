public class CSEJoinArenaReq: MessageOutExt
{
	public CSEJoinArenaReq(int gems, int coins,int isInTutorial)
	{
		this.tag = 61440;
		this.writeHeader();
		this.writeInt (gems);
		this.writeInt(coins);
		this.writeInt(isInTutorial);
	}
}
