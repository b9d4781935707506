/*
 * Reads a troop deployment's state ID, sequence, troop name, row and column; execute does nothing
 * with them.
 */
using RenbeDor;

public class SCEActionDeployTroopRsp : MessageInExt {
	private int stateId;
	private int sequence;
	private string troopName;
	private int row;
	private int column;
	
	public SCEActionDeployTroopRsp(byte[] data) : base(data) {
		stateId = readInt();
		sequence = readInt();
		troopName = readUTF();
		row = readInt();
		column = readInt();
	}
	
	public override void execute() {
	}
}
