//All of tag
namespace RenbeDor
{
	/// <summary>
	/// CS_ values 0 to 22 name messages the client sends. SC_ values from 0x10000001 name messages
	/// it receives, so the two ranges never overlap.
	/// </summary>
	public class MessageTags
	{
		/// <summary>
		/// This is the only tag ConnectionManager.Send accepts before isReceivedUserInfo is set;
		/// CSClientInfo carries it.
		/// </summary>
		public const int CS_CLIENT_INFO = 0;
		public const int CS_INIT_REQ = 1;
		/// <summary>
		/// PingThread sends this every 5000 ms through CSSimple, with one long argument.
		/// </summary>
		public const int CS_PING_REQ = 2;
		public const int CS_JOIN_REQ = 3;
		public const int CS_UN_JOIN_REQ = 4;
		public const int CS_ANS_QUES = 5;
		public const int CS_POPUP_CHOICE = 6;
		public const int CS_UPDATE_TOKEN_REQ = 7;
		public const int CS_SHOP_LIST_REQ = 8;
		public const int CS_CARD_TOPUP = 9;
		public const int CS_RANK_REQ = 10;
		public const int CS_OFFLINE_BEST_SCORE = 11;
		public const int CS_FB_INVITE_FRIEND_RESULT = 12;
		public const int CS_MESSAGE_OK_CLICK = 13;
		public const int CS_CHAT = 14;
		public const int CS_ON_CHAT = 15;
		public const int CS_OFF_CHAT = 16;
		public const int CS_MORE_GAME = 17;
		public const int CS_LOGIN_FB = 18;
		public const int CS_SAVE_GAME_SCORE = 19;
		public const int CS_FULL_ADS_REQ = 20;
		public const int CS_INAPP_SKU_CONFIRM = 21;
		public const int CS_FACEBOOK_LOG = 22;

		/// <summary>
		/// ByteBuffer leaves packets with this tag unmasked, since they deliver the code that masks
		/// all other traffic; SCValidationCode handles it.
		/// </summary>
		public const int SC_VALIDATION_CODE = 0x10000001;
		/// <summary>
		/// Handled by SCUserInfo, whose execute sets isReceivedUserInfo and opens Send to every
		/// tag.
		/// </summary>
		public const int SC_USER_INFO = 0x10000002;
		public const int SC_PING_RSP = 0x10000003;
		public const int SC_START_TIME = 0x10000004;
		public const int SC_JOIN_OK = 0x10000005;
		public const int SC_UN_JOIN_OK = 0x10000006;
		public const int SC_PRE_START = 0x10000007;
		public const int SC_NEXT_QUESTION = 0x10000008;
		public const int SC_MESSAGE = 0x10000009;
		public const int SC_ANSWER_QUESTION = 0x1000000A;
		public const int SC_END_DAU_TRUONG = 0x1000000B;
		public const int SC_FORCE_UNJOIN_DT = 0x1000000C;
		public const int SC_LOGIN_FAIL = 0x1000000D;
		public const int SC_SHOP_LIST_RSP = 0x1000000E;
		public const int SC_TOOLTIP = 0x1000000F;
		public const int SC_TASK = 0x10000010;
		public const int SC_RANK_RSP = 0x10000011;
		public const int SC_RECEIVED_BEST_SCORE = 0x10000012;
		public const int SC_CHAT = 0x10000013;
		public const int SC_MORE_GAMES = 0x10000015;
		public const int SC_FB_LOGIN_RSP = 0x10000016;
		public const int SC_ON_OFF_ADMOB = 0x10000017;
		/// <summary>
		/// MessageFactory builds this message but returns null, so it is never queued.
		/// </summary>
		public const int SC_END_GAME_POPUP_SETTING = 0x10000018;
		public const int SC_ON_OFF_TOPUP = 0x10000019;
		public const int SC_POPUP_MESSAGE = 0x1000001A;
		public const int SC_MINI_ADS = 0x1000001B;
		public const int SC_NOTIFICATION = 0x1000001C;
		public const int SC_ADD_COIN = 0x1000001D;

		public MessageTags ()
		{

		}
	}
}
