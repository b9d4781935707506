using UnityEngine;

namespace RenbeDor
{
	public class BF{

		public delegate void InitComplete();
		
		/// <summary>
		/// The callback runs synchronously right after RenbeDorMain.Init, so it must not be null and
		/// it does not wait for the server connection.
		/// </summary>
		public static void Init(InitComplete OnInitComplete)
		{
			RenbeDorMain.Instance.Init();

			OnInitComplete();
		}

		/// <summary>
		/// Sends a one-field request; the tag is the command code the server expects.
		/// </summary>
		public static void RequestFullAds()
		{
			ConnectionManager.Instance.Send(new CSSimple(MessageTags.CS_FULL_ADS_REQ));
		}

		public static void RequestTopup()
		{
			ConnectionManager.Instance.Send(new CSSimple(MessageTags.CS_SHOP_LIST_REQ));
		}

		public static void ShowMessage(string title, string message, string url_download)
		{
			RenbeDorMain.Instance.ShowMessage(title, message, url_download);
		}

		public static void LoginFB()
		{
			RenbeDorFB.Instance.Login();
		}

		public static void ShareFB()
		{
			RenbeDorFB.Instance.ShareFB();
		}

		public static void InviteFB()
		{
			RenbeDorFB.Instance.InviteFB();
		}
		
		public static void InviteFB2()
		{
			RenbeDorFB.Instance.InviteFB2();
		}

		public static void FBPostFeed(string message, string name, string description, string link, string picture)
		{
			RenbeDorFB.Instance.PostFeed(message, name, description, link, picture);
		}

		/// <summary>
		/// Each call adds a new component to the main object, so overlapping notifications are
		/// separate instances.
		/// </summary>
		public static void ShowNotification(float time, string text)
		{
			BFNotification notification = RenbeDorMain.Instance.gameObject.AddComponent<BFNotification>();
			
			notification.SetParameters(time, text);
		}
	}
}
