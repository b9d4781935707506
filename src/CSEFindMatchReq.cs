/// <summary>
/// Builds a header-only CSE_HOL_FIND_MATCH_REQ request with no payload fields.
/// </summary>
public class CSEFindMatchReq:MessageOutExt
{
	public CSEFindMatchReq()
	{
		this.tag = MessageExtTags.CSE_HOL_FIND_MATCH_REQ;
		this.writeHeader();
	}
}
