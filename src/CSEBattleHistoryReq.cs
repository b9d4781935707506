public class CSEBattleHistoryReq : MessageOutExt
{
    public CSEBattleHistoryReq()
    {
        this.tag = 61448;
        this.writeHeader();
            
    }
}
