/*
 * Applies start-up data: stores the top-up URL, saves the player's power, and replaces
 * BattleUtils.userInfo with the profile read from the packet.
 */
using RenbeDor;
using UnityEngine;

public class SCEInitInformation : MessageInExt {
	private string url;
	private int userId;
	private string name;
	private string fbId;
	private int gems;
	private int coins;
	private int onlineLevel;
	private int currentExp;
	private int nextLevelExp;
	private int previousLevelExp;
	private int morale;
	private int power;
	
	public SCEInitInformation(byte[] data) : base(data) {
		// The URL comes first, followed by eleven profile fields read in order.
		url = readUTF();
        userId = readInt();
        name = readUTF();
        fbId = readUTF();
        gems = readInt();
        coins = readInt();
        onlineLevel = readInt();
        currentExp = readInt();
        nextLevelExp = readInt();
        previousLevelExp = readInt();
        morale = readInt();
        power = readInt();
	}
	
	public override void execute () {
		// The URL is stored in GameContext before ButtonTopupState runs. FindObjectOfType returns
		// null when no ShopManager is in the scene, and the check skips the refresh in that case.
		GameContext.topupUrl = url;
		ShopManager sm = UnityEngine.Object.FindObjectOfType<ShopManager>();
		if (sm != null) {
			sm.ButtonTopupState();
		}
		
		GameSharePref.SaveCurrentPower(power);
		
		BattleUtils.userInfo = new BattleUserInfo {
	        userId = userId,
	        name = name,
	        fbId = fbId,
	        gems = gems,
		    coins = coins,
	        onlineLevel = onlineLevel,
	        currentExp = currentExp,
	        nextLevelExp = nextLevelExp,
	        previousLevelExp = previousLevelExp,
	        morale = morale,
	        power = power,
		};
	}
}
