using UnityEngine;
using RenbeDor;
using System.Collections;

/// <summary>
/// Shows a server message's title and text through GameContext.
/// </summary>
public class SCEMessageRsp : MessageInExt {
	ArrayList rankItems = new ArrayList();
	
    public SCEMessageRsp(byte[] data)
        : base(data) {
    }

    public override void execute() {
        Debug.Log("SCCPRankRsp");

		// The payload is read in execute, not the constructor. allowClose is read only to move
		// past it to the two strings.
		int allowClose = readInt();
		string title = readUTF();
		string message = readUTF();

        GameContext.Instance.OnMessageReport(title, message);		
    }

    public ArrayList getRankItems() {
		return rankItems;
    }
}
