using System;
using System.Collections;

namespace RenbeDor
{
	/**
	 * @class: BFContext
	 * @desc: Luu tru cac thong tin di kem trong phien lam viec
	 */
	public class RenbeDorContext{
		/// <summary>
		/// Overwritten with RenbeDorSettings.GameId in RenbeDorMain.Awake.
		/// </summary>
		public static int appId = 20;
		public static int version = 101;
		
		public static String imei; //Luu tru imei device
		public static String deviceInfo;
		public static int screenWidth = 0, screenHeight = 0; //Kich thuoc man hinh 		
		public static PingThread pingThread = null;
		
		public static String username = string.Empty;
		public static String password = string.Empty;
		public static String fullname = string.Empty;
		public static int type = 0;
		public static string country = string.Empty;
		
		//Luu tru cac message Login/password/...
		public static ArrayList incomingMessages = new ArrayList();
		
		public static int showNewGameOnQuit = 0;
		public static string url_quit_game_image = string.Empty;
		
		public static string url_quit_game_download = string.Empty;
		
		/// <summary>
		/// Values expected in type, which is loaded from stored "usertype".
		/// </summary>
		public const int TYPE_LOGIN_IMEI = 0;
		public const int TYPE_LOGIN_FB = 1;
		
	}
}
