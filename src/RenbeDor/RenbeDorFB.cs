using UnityEngine;

namespace RenbeDor
{
	/// <summary>
	/// The SDK's Facebook side behind BF, on the Facebook SDK (initialised by RenbeDorMain).
	/// Login signs in to Facebook, then asks the game server for the account of that Facebook user
	/// (CS_LOGIN_FB: Facebook user id, access token), which answers with SCFacebookLoginRsp.
	/// Sharing and invites use the texts of FBUtilSettings.
	/// </summary>
	public class RenbeDorFB
	{
		private static RenbeDorFB mInstance;

		public static RenbeDorFB Instance
		{
			get
			{
				if (mInstance == null)
				{
					mInstance = new RenbeDorFB();
				}
				return mInstance;
			}
		}

		public void Login()
		{
			string scope = "public_profile";
			if (FBUtilSettings.EnableUserFriends)
			{
				scope += ",user_friends";
			}
			if (FBUtilSettings.EnableReadFriendList)
			{
				scope += ",read_friendlists";
			}
			if (FBUtilSettings.EnablePublishActions)
			{
				scope += ",publish_actions";
			}

			FB.Login(scope, OnLogin);
		}

		/// <summary>
		/// When the sign-in is cancelled or fails, the player is told and stays signed in as before.
		/// </summary>
		private void OnLogin(FBResult result)
		{
			if (FB.IsLoggedIn)
			{
				ConnectionManager.Instance.Send(new CSSimple(MessageTags.CS_LOGIN_FB, FB.UserId, FB.AccessToken));
			}
			else
			{
				BF.ShowNotification(3, Language.INFORM_LOGIN_FB_FAILED + result.Error);
			}
		}

		public void ShareFB()
		{
			FB.Feed("", FBUtilSettings.FeedLink, FBUtilSettings.FeedLinkName, FBUtilSettings.FeedLinkCaption, "", FBUtilSettings.FeedPicture, callback: OnFeed);
		}

		/// <summary>
		/// The friend selector, with the invite texts of FBUtilSettings.
		/// </summary>
		public void InviteFB()
		{
			global::InviteFB.Instance.CallAppRequest(FBUtilSettings.FriendSelectorMessage, FBUtilSettings.FriendSelectorTitle);
		}

		/// <summary>
		/// Invites the friends who do not play yet (at most FriendSelectorMax; 50 when it is not a number).
		/// </summary>
		public void InviteFB2()
		{
			int maxFriends;
			int.TryParse(FBUtilSettings.FriendSelectorMax, out maxFriends);
			global::InviteFB.InviteFriend(maxFriends);
		}

		public void PostFeed(string message, string name, string description, string link, string picture)
		{
			FB.Feed("", link, name, message, description, picture, callback: OnFeed);
		}

		private void OnFeed(FBResult result)
		{
			Debug.Log("FB feed: " + (string.IsNullOrEmpty(result.Error) ? result.Text : result.Error));
		}
	}
}
