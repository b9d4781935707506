/*
 * Reads the state ID and opponent ID of a map exit; execute does nothing with them.
 */
using RenbeDor;
using UnityEngine;

public class SCEOpponentExitMapRsp : MessageInExt {
	private int stateId;
	private int oppId;
	
    public SCEOpponentExitMapRsp(byte[] data) : base(data) {
		stateId = readInt();
		oppId = readInt();
    }
	
    public override void execute () {
    }
}
