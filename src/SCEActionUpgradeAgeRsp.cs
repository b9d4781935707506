/*
 * Reads an age upgrade's state ID, sequence and age; execute does nothing with them.
 */
using RenbeDor;

public class SCEActionUpgradeAgeRsp : MessageInExt {
	private int stateId;
	private int sequence;
	private int age;
	
	public SCEActionUpgradeAgeRsp(byte[] data) : base(data) {
        stateId = readInt();
        sequence = readInt();
        age = readInt();
	}
	
	public override void execute() {
	}
}
