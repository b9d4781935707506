/*
 * Parses a finished game's result (win and quit flags, battle rewards, earlier totals, map and
 * both players) and passes it to ClientConnection as a FinishPlay.
 */
using RenbeDor;

public class SCEFinishPlayRsp : MessageInExt {
	private int stateId;
	private int isWin;
	private int isOppQuit;
	private int battleCoins;
	private int battleExp;
	private int oldCoins;
	private int oldExp;
	private int mapId;
	private int winCoins;
	private int myId;
	private string myName;
	private int myLevel;
	private int myCoins;
	private string myFbId;
	private int oppId;
	private string oppName;
	private int oppLevel;
	private int oppCoins;
	private string oppFbId;
	
	/* Constructors */
	public SCEFinishPlayRsp(byte[] data) : base(data) {
        // Nine ints of result data come first, then five fields for the player and five for the
        // opponent. The order must match the packet.
        stateId = readInt();
        isWin = readInt();
        isOppQuit = readInt();
        battleCoins = readInt();
        battleExp = readInt();
        oldCoins = readInt();
        oldExp = readInt();
        mapId = readInt();
        winCoins = readInt();
		myId = readInt();
        myName = readUTF();
        myLevel = readInt();
        myCoins = readInt();
        myFbId = readUTF();
        oppId = readInt();
        oppName = readUTF();
        oppLevel = readInt();
        oppCoins = readInt();
		oppFbId = readUTF();
	}
	
	/* Public methods */
	public override void execute () {
		// The arguments follow the read order, so a change to one must be copied to the other.
		FinishPlay fp = new FinishPlay(stateId, isWin, isOppQuit, battleCoins, battleExp, oldCoins, oldExp, mapId,
			winCoins, myId, myName, myLevel, myCoins, myFbId, oppId, oppName, oppLevel, oppCoins, oppFbId);
		ClientConnection.GetInstance.FinishGame(fp);
	}
}
