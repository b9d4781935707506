/// <summary>
/// Builds a CSE_HOL_ACTION_DEPLOY_TROOP_REQ request: state id and sequence ints, the troop name as
/// a UTF string, then row and column ints.
/// </summary>
public class CSEActionDeployTroopReq : MessageOutExt
{
    public CSEActionDeployTroopReq(int stateId, int sequence, string troopName, int row, int column)
    {
        this.tag = MessageExtTags.CSE_HOL_ACTION_DEPLOY_TROOP_REQ;
        this.writeHeader();
        this.writeInt(stateId);
        this.writeInt(sequence);
        this.writeUTF(troopName);
        this.writeInt(row);
        this.writeInt(column);
    }
}
