/// <summary>
/// Builds a CSE_HOL_ACTION_BUILD_MINE_REQ request whose payload is five ints in parameter order:
/// state id, sequence, mine type, row, column.
/// </summary>
public class CSEActionBuildMineReq : MessageOutExt
{
    public CSEActionBuildMineReq(int stateId, int sequence, int mineType, int row, int column)
    {
        this.tag = MessageExtTags.CSE_HOL_ACTION_BUILD_MINE_REQ;
        this.writeHeader();
        this.writeInt(stateId);
        this.writeInt(sequence);
        this.writeInt(mineType);
        this.writeInt(row);
        this.writeInt(column);
    }
}
