/*
 * Turns one unmasked packet into a typed incoming message. It reads the tag from bytes 4 to 7 and
 * the app id from bytes 8 to 11. App id 0 selects the core handlers below, and any other value
 * goes to MessageFactoryExt.execute. For a null result, ByteBuffer queues nothing.
 */
using System;

namespace RenbeDor
{
	public class MessageFactory {
		
		public MessageFactory ()
		{

		}
		
		public static MessageIn execute(Byte[] data){
			int tag = Utils.getInt(data[4],data[5],data[6],data[7]);
			int appId = Utils.getInt(data[8],data[9],data[10],data[11]);
			
			if (appId ==0 ){
				switch(tag)
				{
				case MessageTags.SC_VALIDATION_CODE:
					return new SCValidationCode(data);
				case MessageTags.SC_USER_INFO:
					return new SCUserInfo(data);
				case MessageTags.SC_SHOP_LIST_RSP:
					return new SCShopListRsp(data);
				case MessageTags.SC_MORE_GAMES:
					return new SCMoreGame(data);
				case MessageTags.SC_FB_LOGIN_RSP:
					return new SCFacebookLoginRsp(data);
				case MessageTags.SC_RANK_RSP:
					return new SCRankRsp(data);
				case MessageTags.SC_ON_OFF_ADMOB:
					return new SCOnOffAdmob(data);
				case MessageTags.SC_END_GAME_POPUP_SETTING:
					// The constructor itself writes the settings into RenbeDorContext, so
					// returning null skips only the queueing and execute.
					new SCEndGamePopupSetting(data);
					return null;
				case MessageTags.SC_TASK:
					return new SCTask(data);
				case MessageTags.SC_POPUP_MESSAGE:
					return new SCPopupMessage(data);
				case MessageTags.SC_MINI_ADS:
					return new SCMiniAds(data);
				case MessageTags.SC_NOTIFICATION:
					return new SCNotification(data);
				case MessageTags.SC_ADD_COIN:
					return new SCAddCoin(data);
				default:
					return null;
				}
			}
			else{
				return MessageFactoryExt.execute(data);
			}
		}
	}
}
