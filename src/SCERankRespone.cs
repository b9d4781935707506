/*
 * Parses nested rank lists and passes the whole response to GameContext; getRankItems returns the
 * parsed ERankItem list.
 */
using RenbeDor;
using System.Collections;
using UnityEngine;

public class SCERankRespone : MessageInExt {
	ArrayList rankItems = new ArrayList();
	
    public SCERankRespone(byte[] data)
        : base(data) {
        Debug.Log("SCRankRsp");
		
		// The layout has two levels: rankCount groups, each with six of the player's fields
		// followed by a count of PlayerRankItem entries. For example, rankCount 2 with player
		// counts 3 and 0 gives two groups holding three and zero entries.
		int rankCount = readInt();
		for (int loop = 0; loop < rankCount; loop++) {
			ERankItem erankItem = new ERankItem();
			erankItem.playerItems = new ArrayList();
			
			erankItem.description = readUTF();
			erankItem.myPosition = readUTF();
			erankItem.myLevel = readInt();
			erankItem.myBalance = readInt();
			erankItem.myGem = readInt();
			erankItem.myName = readUTF();
			
			int playerCount = readInt();
			for (int playerLoop = 0; playerLoop < playerCount; playerLoop++) {
				PlayerRankItem prankItem = new PlayerRankItem();
				prankItem.fbId = readUTF();
				prankItem.fbName = readUTF();
				prankItem.level = readInt();
				prankItem.balance = readInt();
				prankItem.gem = readInt();
				
				erankItem.playerItems.Add(prankItem);
			}
			rankItems.Add(erankItem);
		}
    }

    public override void execute() {
        Debug.Log("SCCPRankRsp");
		GameContext.Instance.OnRankRespone(this);
    }

    public ArrayList getRankItems() {
		return rankItems;
    }
}
