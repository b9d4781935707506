/*
 * Loads a past battle for replay. It sets the opponent's profile and both troop JSONs in
 * BattleUtils, then starts playback of the battle JSON.
 */
using RenbeDor;

public class SCEReplayFightRsp : MessageInExt {
	private string myTroopJson;
	private int oppUserId;
	private string oppName;
	private string oppFbId;
	private string oppTroopJson;
	private string battleJson;
	private int getMorale;
	
	/* Constructors */
	public SCEReplayFightRsp(byte[] data) : base(data) {
		myTroopJson = readUTF();
		oppUserId = readInt();
		oppName = readUTF();
		oppFbId = readUTF();
		oppTroopJson = readUTF();
		battleJson = readUTF();
		getMorale = readInt();
	}
	
	/* Public methods */
	public override void execute() {
		// The opponent's morale slot holds getMorale from the replayed battle.
		BattleUtils.enemyInfo = new BattleUserInfo {
	        userId = oppUserId,
	        name = oppName,
	        fbId = oppFbId,
			powerJson = oppTroopJson,
	        morale = getMorale
		};
		
		// userInfo is changed here, not replaced, so it must already be set or this line throws
		// NullReferenceException.
		BattleUtils.userInfo.powerJson = myTroopJson;
		BattleFight.GetInstance.StartHistory(battleJson);
	}
}
