/// <summary>
/// Builds a header-only CSE_HOL_EXIT_MAP_REQ request with no payload fields.
/// </summary>
public class CSEExitMapReq: MessageOutExt
{
    public CSEExitMapReq()
    {
        this.tag = MessageExtTags.CSE_HOL_EXIT_MAP_REQ;
        this.writeHeader();
    }
}
