/// <summary>
/// Builds a CSE_HOL_JOIN_MAP_REQ request carrying gems, coins and the map id as three ints, in that
/// order.
/// </summary>
public class CSEJoinMapReq : MessageOutExt
{
    public CSEJoinMapReq(int gems, int coins, int mapId)
    {
        this.tag = MessageExtTags.CSE_HOL_JOIN_MAP_REQ;
        this.writeHeader();
        this.writeInt(gems);
        this.writeInt(coins);
        this.writeInt(mapId);
    }
}
