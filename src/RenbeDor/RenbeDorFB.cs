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
		/// Invites the friends who do not play yet (as InviteFB2), with the invite texts of
		/// FBUtilSettings; the server is told how many were invited, for their reward.
		/// </summary>
		public void InviteFB()
		{
			int maxFriends;
			int.TryParse(FBUtilSettings.FriendSelectorMax, out maxFriends);
			global::InviteFB.Instance.FriendSelectorMessage = FBUtilSettings.FriendSelectorMessage;
			global::InviteFB.Instance.FriendSelectorTitle = FBUtilSettings.FriendSelectorTitle;
			global::InviteFB.InviteFriend(maxFriends, OnInvite, OnInviteFailed);
		}

		private void OnInvite(int count)
		{
			ConnectionManager.Instance.Send(new CSEInviteFriendReq(count));
		}

		// The failure brings no reason; the player is told that Facebook could not be reached.
		private void OnInviteFailed(int count)
		{
			BF.ShowNotification(3, Language.NO_CONNECTION);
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

		/// <summary>
		/// A failed post is shown to the player with its reason.
		/// </summary>
		private void OnFeed(FBResult result)
		{
			Debug.Log("FB feed: " + (string.IsNullOrEmpty(result.Error) ? result.Text : result.Error));
			if (!string.IsNullOrEmpty(result.Error))
			{
				BF.ShowNotification(3, result.Error);
			}
		}
	}
}
