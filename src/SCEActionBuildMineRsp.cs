/*
 * Reads a mine-building action's state ID, sequence, mine type, row and column; execute does
 * nothing with them.
 */
using RenbeDor;

public class SCEActionBuildMineRsp : MessageInExt {
	private int stateId;
	private int sequence;
	private int mineType;
	private int row;
	private int column;
	
	public SCEActionBuildMineRsp(byte[] data) : base(data) {
        stateId = readInt();
        sequence = readInt();
        mineType = readInt();
        row = readInt();
        column = readInt();
	}
	
	public override void execute() {
	}
}
