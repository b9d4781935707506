public class CSEJoinOnlineReq: MessageOutExt
{
    public CSEJoinOnlineReq(int gems, int coins)
    {
        this.tag = 20;
        this.writeHeader();
        this.writeInt (gems);
        this.writeInt (coins);
    }
}
