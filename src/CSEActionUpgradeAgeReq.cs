/// <summary>
/// Builds a CSE_HOL_UPGRADE_AGE_REQ request carrying three ints: state id, sequence and age, in
/// that order.
/// </summary>
public class CSEActionUpgradeAgeReq : MessageOutExt
{
    public CSEActionUpgradeAgeReq(int stateId, int sequence, int age)
    {
        this.tag = MessageExtTags.CSE_HOL_UPGRADE_AGE_REQ;
        this.writeHeader();
        this.writeInt(stateId);
        this.writeInt(sequence);
        this.writeInt(age);
    }
}
