public class CSEFindMatchReq:MessageOutExt
{
	public CSEFindMatchReq()
	{
		this.tag = 61442;
		this.writeHeader();
	}
}
