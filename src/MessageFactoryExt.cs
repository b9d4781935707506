/*
 * Turns a raw incoming packet into its SCE response object by reading the tag and choosing the
 * class. The chosen constructor then parses the remaining bytes through MessageInExt. Tags without
 * a case, such as SCE_HOL_JOIN_ONLINE_RSP, return null, so callers must check the result.
 */
using RenbeDor;

public class MessageFactoryExt {

    public static MessageInExt execute(byte[] data) {
        // The tag comes from bytes 4 to 7, the slot that writeHeader fills with the tag (after the
        // length) on outgoing messages. Data shorter than 8 bytes throws IndexOutOfRangeException.
        int tag = RenbeDor.Utils.getInt(data[4], data[5], data[6], data[7]);
        switch (tag) {
			case MessageExtTags.SCE_HOL_RANK_RSP:
				return new SCERankRespone(data);
			case MessageExtTags.SCE_HOL_ADD_COIN_RSP:
				return new SCEAddCoinRespone(data);
			case MessageExtTags.SCE_HOL_MESSAGE_RSP:
				return new SCEMessageRsp(data);
			case MessageExtTags.SCE_HOL_UPGRAGE_VERSION_RSP:
				return new SCEUpgradeRsp(data);
			case MessageExtTags.CSE_HOL_SEND_GAME_STATE_RSP:
				return new SCEAsynGameStateRsp(data);
			case MessageExtTags.CSE_HOL_FORCE_FB_LOGIN_RSP:
				return new SCEForceFBLoginRsp(data);
			case MessageExtTags.CSE_HOL_INIT_INFO_RSP:
				return new SCEInitInformation(data);
			case MessageExtTags.SCE_HOL_JOIN_ARENA_INFO_RSP:
				return new SCEJoinArenaInfoRsp(data);
			case MessageExtTags.SCE_HOL_FIND_MATCH_RSP:
				return new SCEFindMatchRsp(data);
			case MessageExtTags.SCE_HOL_START_FIGHT_RSP:
				return new SCEStartFightRsp(data);
			case MessageExtTags.SCE_HOL_FIND_MATCH_NOT_FOUND_RSP:
				return new SCEFindMatchNotFoundRsp(data);
			case MessageExtTags.SCE_HOL_BATTLE_HISTORY_RSP:
				return new SCEBattleHistoryRsp(data);
			case MessageExtTags.SCE_HOL_REPLAY_FIGHT_RSP:
				return new SCEReplayFightRsp(data);
			case MessageExtTags.SCE_HOL_REVENGE_FIGHT_RSP:
				return new SCERevengeFightRsp(data);
			case MessageExtTags.SCE_HOL_ACCOUNT_INFO_RSP:
				return new SCEAccountInfoRsp(data);
			case MessageExtTags.SCE_HOL_POWER_EXP_UPDATE_RSP:
				return new SCEPowerExpUpdateRsp(data);
		}
		return null;
	}
}
