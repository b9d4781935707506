public class CSEActionUpgradeAgeReq : MessageOutExt
{
    public CSEActionUpgradeAgeReq(int stateId, int sequence, int age)
    {
        this.tag = 34;
        this.writeHeader();
        this.writeInt(stateId);
        this.writeInt(sequence);
        this.writeInt(age);
    }
}
