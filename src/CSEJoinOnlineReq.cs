/// <summary>
/// Builds a CSE_HOL_JOIN_ONLINE_REQ request carrying the gems and coins counts as two ints.
/// </summary>
public class CSEJoinOnlineReq: MessageOutExt
{
    public CSEJoinOnlineReq(int gems, int coins)
    {
        this.tag = MessageExtTags.CSE_HOL_JOIN_ONLINE_REQ;
        this.writeHeader();
        this.writeInt (gems);
        this.writeInt (coins);
    }
}
