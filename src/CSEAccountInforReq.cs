/// <summary>
/// Builds the CSE_HOL_ACCOUNT_INFO_REQ request: the header, then the user id as one int.
/// </summary>
public class CSEAccountInforReq: MessageOutExt
{
	public CSEAccountInforReq(int userId)
	{
		this.tag = MessageExtTags.CSE_HOL_ACCOUNT_INFO_REQ;
		this.writeHeader();
		this.writeInt (userId);
	}
}
