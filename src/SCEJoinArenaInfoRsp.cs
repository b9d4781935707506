/*
 * Reads arena entry data, records the new-battle count and passes the rest to
 * ClientConnection.JoinArena.
 */
using RenbeDor;

public class SCEJoinArenaInfoRsp : MessageInExt {
	private int currentStamina;
	private string battleJson;
	private int gems;
	private int coins;
	private string newBattleCount;
	
	public SCEJoinArenaInfoRsp(byte[] data) : base(data) {
		currentStamina = readInt();
		battleJson = readUTF();
		gems = readInt();
		coins = readInt();
		// The count arrives as a string and is stored as a string in BattleUtils.numberHistory.
		newBattleCount = readUTF();
	}
	
	public override void execute () {
		BattleUtils.numberHistory =newBattleCount;
		ClientConnection.GetInstance.JoinArena(currentStamina, battleJson, gems, coins);
	}
}
