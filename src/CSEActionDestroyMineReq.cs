public class CSEActionDestroyMineReq : MessageOutExt
{
    public CSEActionDestroyMineReq(int stateId, int sequence, int mineType, int row, int column)
    {
        this.tag = 33;
        this.writeHeader();
        this.writeInt(stateId);
        this.writeInt(sequence);
        this.writeInt(mineType);
        this.writeInt(row);
        this.writeInt(column);
    }
}
