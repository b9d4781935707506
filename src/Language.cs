/*
 * Holds the player-facing text: titles, confirmations, error messages, tutorial lines and battle
 * hints. The static strings can be reassigned at run time, while the const entries further down
 * are fixed. Several entries carry placeholders that callers must replace themselves, and their
 * markers differ: %d, %f, %s1, %d1, [d] and [r].
 */
using UnityEngine;

public class Language {
	public static	string GAME_INFO_TITLE = "Introduction";
	public static	string GAME_INFO =
		"Heroes of Legend (HOL) - The war between the Heroes and the beasts Heroes of Legend is a strategy game, "
		+ "play in the role of defender and attacker: you need to protect your castle and send "
		+ "your troops to destroy the Orcs' base.";

	public static string INFORM_TITLE = "Information";
	
	/// <summary>
	/// Ends with a space after the label so the error text can be appended directly.
	/// </summary>
	public static string INFORM_LOGIN_FB_FAILED = "Login Facebook fail. Please try again later! Error: ";
	/// <summary>
	/// Uses \n to break the message into separate lines.
	/// </summary>
	public static string LOGIN_CONFIRM = "Login Facebook you will: \n- Get free Coins and Gems \n- Join in Ranking system \n- Account data synchronization";
	public static string INVITE_CONFIRM = "Invite friends to get more Coins and Gems";

	public static string CONFIRM_TITLE = "Confirm Information";
	/// <summary>
	/// %d and %f are not .NET format markers, so string.Format leaves them untouched and the caller
	/// must substitute them by hand.
	/// </summary>
	public static string CONFIRM_BUY_GEM = "Buy this item to use in your game with %d Gems in %f days. Are you sure you want to buy?";
	public static string DEVELOPMENT = "Coming soon ...";
	public static string NOT_ENOUGH_GEM = "Not enough Gems. Do you want to buy?";

	public static string REPORT_LOGIN_FACEBOOK_NOTE = "Not yet";

	public static string NO_CONNECTION = "Network is not available";
	public static string CONNECTING_TO_SERVER = "Connecting to server. Please come back after few seconds";

	public static string SERVER_NOT_CONNECTED = "Server not connected";
	public static string UPGRAGE_GAME_MSG = "You need to upgrade to the new game version";
	public static string BUY_ERROR_MSG = "Buy error. Please try again later";
	public static string NOT_ENOUGHT_COINS = "Not enough coins or gems";
	public static string QUIT_MESSAGE = "Do you want to quit the game?";

	public static string CONFIRM_YES = "Yes";
	public static string CONFIRM_NO = "No";
	public static string MAIN_NOT_ENOUGHT_COIN = "Not enough coins";
	public static string MAIN_NOT_ENOUGHT_GEMS = "Not enough gems";

	public static string MAIN_TUTORIAL_01 = "Hi, I'm Linda, I'll be the light to guide you in Heroes of Legend";
	public static string MAIN_TUTORIAL_02 = "You have 5 line paths for deploying troops";
	public static string MAIN_TUTORIAL_03 = "Now, Touch here to upgrade Age";
	public static string MAIN_TUTORIAL_04 = "Congratulations! You've completed the first tutorial ";
	public static string MAIN_TUTORIAL_05 = "Welcome to the second tutorial";
	public static string MAIN_TUTORIAL_06 = "Here, you need to touch and drag the magical items to kill all monster enemies on this map ";
	public static string MAIN_TUTORIAL_07 = "Congratulations! You've completed the second tutorial";
	public static string MAIN_TUTORIAL_08 = "Welcome to the third tutorial";
	public static string MAIN_TUTORIAL_09 = "Touch here to build your mine";
	public static string MAIN_TUTORIAL_10 = "Now, touch again to upgrade your mine";
	public static string MAIN_TUTORIAL_11 = "Congrats! Go fight and protect the world of HoL";
	public static string MAIN_DONT_LOSE_ANY_MINE = "Don't lose any mines";

	public static string MAIN_TOUCH_HERE_TO_CONTINUE = "Touch here to continue";
	public static string HOME_TOPUP_BUTTON = "Thẻ cào";
	/// <summary>
	/// From here on the entries are const, so they cannot be reassigned at run time like the static
	/// strings above.
	/// </summary>
	public const string BATTLE_STAMINA_FULL	= "Stamina is full";
	/// <summary>
	/// [d] marks where a number goes, here the stamina maximum.
	/// </summary>
	public const string BATTLE_BUY_STAMINA	= "Fill your stamina (max = [d])";

	/// <summary>
	/// [r] is the number of seconds removed.
	/// </summary>
	public	const string BATTLE_REDUCE_AGE_TIME	= "Decrease age time by [r] seconds";

	public	const string BATTLE_BUY_ELEMENT	= "Open place to deploy more troops";

	/// <summary>
	/// Ends with a space so the time value can follow.
	/// </summary>
	public	const string BATTLE_AGE_TIME = "Age time: ";

	public	const string BATTLE_BUY_TROOP	= "Buy troop to deploy on battle field";

	public const string BATTLE_BUY_BASE_HP	= "Buy HP of castle (+[d] HP)";
	public const string BATTLE_UPGRADE_PLACE = "Upgrade place to deploy troops of next age";

	/// <summary>
	/// %d takes the new experience value.
	/// </summary>
	public	const string EXPERIENCE_INFORM =  "Your experience was increased to %d";

	public const string POWER_INFORM = "Your power was increased to %d";

	/// <summary>
	/// Two numbered markers, %s1 and %s2, let each value be replaced separately.
	/// </summary>
	public const string UPGRAGE =  "Upgrade %s1 %s2";

	/// <summary>
	/// %d1 is the coin cost and %d2 the number of days.
	/// </summary>
	public const string COST_USING_ITEM = "Cost %d1 coins. Use in %d2 days";
	public const string BUY_SUCCESS = "Buy successful";
	/// <summary>
	/// The trailing space leaves room for the stage number to be appended.
	/// </summary>
	public const string BATTLE_UNLOCK_TROOP = "Unlock by stage " ;
	public const string BATTLE_NOT_ENOUGH_STAMINA = "Not enough stamina!";
	public const string REQUIRED_STATE = "Required Stage %d";

	public const string BUY_MAGIC_TYPE = "Buy Magic type %d";
	public const string ARENA_STATE_MIN_REQUIRED = "You need pass Stage 2 in Campaign before join Arena";
	/// <summary>
	/// [r] is the coin cost of a search.
	/// </summary>
	public const string ARENA_FIND_MATCH_COST = "You need [r] coins to find a match";
	/// <summary>
	/// Here [r] names the required age.
	/// </summary>
	public const string ARENA_DRAG_WRONG_AGE = "Wrong place. You need to put this troop on empty place of [r] age.";

}
