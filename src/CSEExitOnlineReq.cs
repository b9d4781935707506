/// <summary>
/// Builds a header-only CSE_HOL_EXIT_ONLINE_REQ request with no payload fields.
/// </summary>
public class CSEExitOnlineReq : MessageOutExt
{
    public CSEExitOnlineReq()
    {
        this.tag = MessageExtTags.CSE_HOL_EXIT_ONLINE_REQ;
        this.writeHeader();
    }
}
