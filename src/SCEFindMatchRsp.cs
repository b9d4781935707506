/*
 * Parses a found match: reward and fee figures, then the player's profile, then the opponent's. It
 * stores both profiles in BattleUtils and lets BoardManager show the result.
 */
using RenbeDor;
using UnityEngine;

public class SCEFindMatchRsp : MessageInExt {
	private int winCoins;
	private int winMorale;
	private int lostMorale;
	private int staminaFee;
	private int findNextFee;
	private int myUserId;
	private string myName;
	private string myFbId;
	private int myGems;
	private int myCoins;
	private int myOnlineLevel;
	private int myCurrentExp;
	private int myMorale;
	private int myPower;
	private int oppUserId;
	private string oppName;
	private string oppFbId;
	private int oppGems;
	private int oppCoins;
	private int oppOnlineLevel;
	private int oppCurrentExp;
	private int oppMorale;
	private int oppPower;
	
	/* Constructors */
	public SCEFindMatchRsp(byte[] data) : base(data) {
		// The reads follow packet order: five ints of rewards and fees, nine fields for the
		// player, then nine for the opponent.
		winCoins 						= readInt();
		winMorale 						= readInt();
		lostMorale						= readInt();
		// staminaFee and findNextFee are read even though execute does not use them; skipping them
		// would misalign every later field.
		staminaFee						= readInt();
		findNextFee						= readInt();
		myUserId 						= readInt();
        myName 							= readUTF();
        myFbId 							= readUTF();
        myGems 							= readInt();
        myCoins 						= readInt();
        myOnlineLevel 					= readInt();
        myCurrentExp 					= readInt();
        myMorale 						= readInt();
		myPower                         = readInt();
		oppUserId 						= readInt();
		oppName 						= readUTF();
		oppFbId 						= readUTF();
		oppGems 						= readInt();
		oppCoins 						= readInt();
		oppOnlineLevel 					= readInt();
		oppCurrentExp 					= readInt();
		oppMorale 						= readInt();
		oppPower 						= readInt();
	}
	
	/* Public methods */
	public override void execute() {
		// Both BattleUserInfo objects are replaced entirely, so fields not set here, such as
		// nextLevelExp, keep their default values.
		BattleUtils.enemyInfo = new BattleUserInfo {
	        userId = oppUserId,
	        name = oppName,
	        fbId = oppFbId,
	        gems = oppGems,
		    coins = oppCoins,
	        onlineLevel = oppOnlineLevel,
	        currentExp = oppCurrentExp,
	        morale = oppMorale,
	        power = oppPower
		};
		
		BattleUtils.userInfo = new BattleUserInfo {
	        userId = myUserId,
	        name = myName,
	        fbId = myFbId,
	        gems = myGems,
		    coins = myCoins,
	        onlineLevel = myOnlineLevel,
	        currentExp = myCurrentExp,
	        morale = myMorale,
	        power = myPower
		};
		
		// Only the win coins and the two morale figures go to the board; everything else stays in
		// BattleUtils.
		BoardManager.GetInstance.FindSuccess(winCoins, winMorale, lostMorale);
	}
}
