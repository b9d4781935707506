/*
 * Reads a count-prefixed list of past battles and gives it to BattleHistoryManager.
 */
using RenbeDor;
using System.Collections.Generic;

public class SCEBattleHistoryRsp : MessageInExt {
	private List<BattleHistoryData.HistoryItem> list = new List<BattleHistoryData.HistoryItem>();
	
	/* Constructors */
	public SCEBattleHistoryRsp(byte[] data) : base(data) {
		// The count comes first. For example, 2 means two records of ten fields each follow; 0 or
		// a negative value leaves the list empty.
		int len = readInt();
		for (int i = 0; i < len; i++) {
			BattleHistoryData.HistoryItem item = new BattleHistoryData.HistoryItem();
			item.battleId = readInt();
			item.time = readUTF();
			item.oppName = readUTF();
			item.oppFbId =  readUTF();
			item.oppMorale = readInt();
			item.oppPower = readInt();
			item.oppLevel = readInt();
			item.isWin = readInt();
			item.getMorale = readInt();
			item.getCoins = readInt();
			list.Add(item);
		}
	}
	
	/* Public methods */
	public override void execute() {
		BattleHistoryManager.GetInstance.Init(list);
	}
}
