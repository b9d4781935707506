public class CSEActionDeployTroopReq : MessageOutExt
{
    public CSEActionDeployTroopReq(int stateId, int sequence, string troopName, int row, int column)
    {
        this.tag = 25;
        this.writeHeader();
        this.writeInt(stateId);
        this.writeInt(sequence);
        this.writeUTF(troopName);
        this.writeInt(row);
        this.writeInt(column);
    }
}
