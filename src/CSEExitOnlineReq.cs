public class CSEExitOnlineReq : MessageOutExt
{
    public CSEExitOnlineReq()
    {
        this.tag = 23;
        this.writeHeader();
    }
}
