public class CSEExitMapReq: MessageOutExt
{
    public CSEExitMapReq()
    {
        this.tag = 24;
        this.writeHeader();
    }
}
