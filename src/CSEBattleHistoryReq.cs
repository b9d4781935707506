/// <summary>
/// Builds a header-only CSE_HOL_BATTLE_HISTORY_REQ request, with no payload after the header.
/// </summary>
public class CSEBattleHistoryReq : MessageOutExt
{
    public CSEBattleHistoryReq()
    {
        this.tag = MessageExtTags.CSE_HOL_BATTLE_HISTORY_REQ;
        this.writeHeader();
            
    }
}
