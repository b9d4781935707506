/// <summary>
/// Holds the integer tags that identify each message. MessageOutExt subclasses write the CSE_
/// request tags through writeHeader, and MessageFactoryExt.execute switches on the response tags to
/// pick an SCE class. Because the tags are const, they can serve as case labels, and any two used
/// in the same switch must differ or the switch will not compile. Some tags are also used as data:
/// SCEFindMatchNotFoundRsp compares its type field against request tags, and MessageOutExt.Parse
/// matches the tag stored in saved JSON.
/// </summary>
public class MessageExtTags {
	// from extentions
	public const int CSE_HOL_GET_LEVEL = 1;
	/// <summary>
	/// CSE_HOL_USE_MAGIC and CSE_HOL_USE_GEM_COIN_REQ are written into saved JSON, as is
	/// CSE_HOL_LEVEL_START_REQ below. Changing their values stops MessageOutExt.Parse from matching
	/// requests that are already stored.
	/// </summary>
	public const int CSE_HOL_USE_MAGIC = 2;
	public const int CSE_HOL_FINISH_LEVEL = 3;
	public const int CSE_HOL_RANK_REQ = 4;
	public const int CSE_HOL_INFO_REQ = 5;
	public const int CSE_HOL_USE_GEM_COIN_REQ = 6;
	public const int CSE_HOL_TOPUP = 7;
	public const int CSE_HOL_LEVEL_COMPLETE_REQ = 8;
	public const int CSE_HOL_PURCHASE_COMPLETE_REQ = 9;
	
	// from game
	public const int CSE_HOL_LEVEL_START_REQ = 16;
	public const int CSE_HOL_BUY_ITEM_REQ = 17;
	public const int CSE_HOL_INVITE_FB_REQ = 18;
	public const int CSE_HOL_SEND_GAME_STATE_REQ = 19;
	public const int CSE_HOL_JOIN_ONLINE_REQ = 20;
	public const int CSE_HOL_JOIN_MAP_REQ = 21;
	public const int CSE_HOL_START_PLAY_REQ = 22;
	public const int CSE_HOL_EXIT_ONLINE_REQ = 23;
	public const int CSE_HOL_EXIT_MAP_REQ = 24;
	public const int CSE_HOL_ACTION_DEPLOY_TROOP_REQ = 25;

	public const int CSE_HOL_ACTION_BUILD_MINE_REQ = 32;
	public const int CSE_HOL_ACTION_DESTROY_MINE_REQ = 33;
	public const int CSE_HOL_UPGRADE_AGE_REQ = 34;
	public const int CSE_HOL_ACCOUNT_INFO_O_REQ = 35;
	
	/// <summary>
	/// SCEFindMatchNotFoundRsp receives request tags from this block in its type field to say which
	/// request found no match.
	/// </summary>
	public const int CSE_HOL_SEND_JOIN_ARENA_REQ = 61440;  
	public const int CSE_HOL_SAVE_BATTLE_JSON_REQ = 61441;  
	public const int CSE_HOL_FIND_MATCH_REQ = 61442;  
	public const int CSE_HOL_START_FIGHT_REQ = 61443;  
	public const int CSE_HOL_FINISH_FIGHT_REQ = 61444;  
	public const int CSE_HOL_BUY_TROOP_REQ = 61445;  
	public const int CSE_HOL_UNLOCK_ELEMENT_REQ = 61446;
	public const int CSE_HOL_BUY_CASTLE_HP_REQ = 61447;
	public const int CSE_HOL_BATTLE_HISTORY_REQ = 61448;
	public const int CSE_HOL_SAVE_TROOP_JSON_REQ = 61449;
	public const int CSE_HOL_REPLAY_FIGHT_REQ = 61600;
	public const int CSE_HOL_REVENGE_FIGHT_REQ = 61601;
	public const int CSE_HOL_UPDATE_GEM_COINS_REQ = 61602;
	public const int CSE_HOL_ACCOUNT_INFO_REQ = 61603;
	public const int CSE_HOL_SHORTEN_AGE_TIME_REQ = 61604;
	public const int CSE_HOL_SEND_GIFT_CODE_REQ = 61605;
	public const int CSE_HOL_UPDATE_ACCOUT_FULLNAME_REQ = 61606;
	public const int CSE_HOL_UPGRADE_ELEMENT_REQ = 61607;
	public const int CSE_HOL_TAPJOY_EARN_REQ = 61608;
	public const int CSE_HOL_UPDATE_STAMINA_REQ = 61609;
	
	/// <summary>
	/// Only the response tags listed in MessageFactoryExt.execute produce a message object; any
	/// other tag makes it return null.
	/// </summary>
	public const int SCE_HOL_USER_INFO = 0x10000001;
	
	public const int SCE_HOL_MESSAGE_RSP = 0x10000002;
	public const int SCE_HOL_RANK_RSP = 0x10000003;
	public const int SCE_HOL_UPGRAGE_VERSION_RSP = 0x10000004;
	public const int SCE_HOL_ADD_COIN_RSP = 0x10000005;
	public const int CSE_HOL_SEND_GAME_STATE_RSP = 0x10000006;
	public const int CSE_HOL_FORCE_FB_LOGIN_RSP = 0x10000007;
	public const int CSE_HOL_INIT_INFO_RSP = 0x10000008;
	
	public const int SCE_HOL_JOIN_ONLINE_RSP = 0x10000009;
	public const int SCE_HOL_MATCH_OPPONENT_RSP = 0x10000010;
	public const int SCE_HOL_START_PLAY_RSP = 0x10000011;
	public const int SCE_HOL_OPPONENT_EXIT_MAP_RSP = 0x10000014;
	public const int SCE_HOL_FINISH_PLAY_RSP = 0x10000012;
	public const int SCE_HOL_ACTION_DEPLOY_TROOP_RSP = 0x10000013;
	
	public const int SCE_HOL_ACTION_BUILD_MINE_RSP = 0x00000014;
	public const int SCE_HOL_ACTION_DESTROY_MINE_RSP = 0x00000015;
	public const int SCE_HOL_ACTION_UPGRADE_AGE_RSP = 0x00000016;
	public const int SCE_HOL_ACCOUNT_INFO_O_RSP = 0x00000017;
	
	public const int SCE_HOL_JOIN_ARENA_INFO_RSP = 0x1000F000;
	public const int SCE_HOL_FIND_MATCH_RSP = 0x1000F001;
	public const int SCE_HOL_START_FIGHT_RSP = 0x1000F002;
	public const int SCE_HOL_POWER_EXP_UPDATE_RSP = 0x1000F003;
	public const int SCE_HOL_FIND_MATCH_NOT_FOUND_RSP = 0x1000F004;
	public const int SCE_HOL_BATTLE_HISTORY_RSP = 0x1000F005;
	public const int SCE_HOL_REPLAY_FIGHT_RSP = 0x1000F007;
	public const int SCE_HOL_REVENGE_FIGHT_RSP = 61448;
	public const int SCE_HOL_ACCOUNT_INFO_RSP = 0x000F0009; // 983049

}
