public class CSEJoinMapReq : MessageOutExt
{
    public CSEJoinMapReq(int gems, int coins, int mapId)
    {
        this.tag = 21;
        this.writeHeader();
        this.writeInt(gems);
        this.writeInt(coins);
        this.writeInt(mapId);
    }
}
