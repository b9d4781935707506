public class CSEActionBuildMineReq : MessageOutExt
{
    public CSEActionBuildMineReq(int stateId, int sequence, int mineType, int row, int column)
    {
        this.tag = 32;
        this.writeHeader();
        this.writeInt(stateId);
        this.writeInt(sequence);
        this.writeInt(mineType);
        this.writeInt(row);
        this.writeInt(column);
    }
}
