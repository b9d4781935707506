/*
 * Parses the player's account details and stores them as BattleUtils.userAccountInfo, then
 * refreshes whichever screen is active.
 */
using RenbeDor;
using UnityEngine;

public class SCEAccountInfoRsp : MessageInExt {
	private int userId;
	private string name;
	private string fbId;
	private string location;
	private int gems;
	private int coins;
	private int onlineLevel;
	private int currentExp;
	private int nextLevelExp;
	private int previousLevelExp;
	private int exp;
	private int morale;
	private int power;
	private int attackWin;
	private int attackLost;
	private int defenseWin;
	private int defenseLost;
	private int winCoins;
	
	/// <summary>
	/// The reads must follow the packet's field order; swapping two reads shifts every later value.
	/// </summary>
	public SCEAccountInfoRsp(byte[] data) : base(data) {
        userId = readInt();
        name = readUTF();
        fbId = readUTF();
        location = readUTF();
        gems = readInt();
        coins = readInt();
        onlineLevel = readInt();
        currentExp = readInt();
        nextLevelExp = readInt();
        previousLevelExp = readInt();
        morale = readInt();
        power = readInt();
        attackWin = readInt();
        attackLost = readInt();
        defenseWin = readInt();
        defenseLost = readInt();
        winCoins = readInt();
	}
	
	public override void execute () {
		// A new object is built on each response, so it replaces any earlier account info instead
		// of merging into it.
		BattleUtils.userAccountInfo = new UserAccountInfo {
			userId = userId,
	        name = name,
	        fbId = fbId,
		    location = location,
	        gems = gems,
	        coins = coins,
	        onlineLevel = onlineLevel,
	        currentExp = currentExp,
	        nextLevelExp = nextLevelExp,
	        previousLevelExp = previousLevelExp,
	        morale = morale,
	        power = power,
		    attackWin = attackWin,
	        attackLost = attackLost,
		    defenseWin = defenseWin,
		    defenseLost = defenseLost,
			winCoins = winCoins,
		};
		
		// BoardManager shows the info when its instance exists. Otherwise the call goes to
		// BattleManager, which must then exist or a NullReferenceException follows.
		if (BoardManager.GetInstance != null) {			
			BoardManager.GetInstance.ShowInformation();
		} else {
			BattleManager.GetInstance.ShowAccountInformation();
		}
	}
}
