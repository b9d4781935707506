/*
 * Builds a CSE_HOL_FINISH_FIGHT_REQ request. The write calls fix the payload order: opponent id,
 * gems, coins, an 8-byte time, isWin, three JSON strings, isRefight and reason.
 */
using System;


public class CSEFinishFightReq:MessageOutExt
{
	public CSEFinishFightReq(int oppUserId,int gems,int coins, long timeInMiliseconds,int isWin,String attackerJson,String defenderJson,String battleJson,int isRefight,int reason)
	{
		this.tag = MessageExtTags.CSE_HOL_FINISH_FIGHT_REQ;
		this.writeHeader();
		this.writeInt(oppUserId);
		this.writeInt(gems);
		this.writeInt(coins);
		this.writeLong(timeInMiliseconds);
		this.writeInt(isWin);
		this.writeUTF(attackerJson);
		this.writeUTF(defenderJson);
		this.writeUTF(battleJson);
		this.writeInt(isRefight);
		this.writeInt(reason);
	}
}
