public class CSEAccountInforReq: MessageOutExt
{
	public CSEAccountInforReq(int userId)
	{
		this.tag = 61603;
		this.writeHeader();
		this.writeInt (userId);
	}
}
