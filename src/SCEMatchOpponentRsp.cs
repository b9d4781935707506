/*
 * Reads a matched opponent's details: map ID and win coins, then ID, name, level, coins and fbId
 * for the player, and the same five for the opponent.
 */
using RenbeDor;

public class SCEMatchOpponentRsp : MessageInExt {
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
	
	public SCEMatchOpponentRsp(byte[] data) : base(data) {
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
	
	public override void execute () {
		// Builds a MatchOpponent from the twelve fields in read order.
		MatchOpponent mo = new MatchOpponent(mapId, winCoins, myId, myName, myLevel, myCoins, myFbId, oppId, oppName, oppLevel, oppCoins, oppFbId);
	}
}
