/*
 * Runs a Facebook friend-invite flow from a lazily created singleton. InviteFriend stores the
 * success and failure callbacks and queries the invitable friends list through FB.API. Callback
 * turns the returned ids into an app request dialog aimed at those friends. CallbackAppRequest
 * then counts the recipients in the response and passes that count to the success callback, while
 * a failed friend query calls the failure callback with 0. The public FriendSelector fields
 * configure the dialog and are read each time CallAppRequest runs.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook;
using Facebook.MiniJSON;


public class InviteFB : MonoBehaviour
{
		public GameObject label_message;

		private static InviteFB mInstance;
		/// <summary>
		/// Held per instance, so a second InviteFriend call replaces the callbacks of one still in
		/// progress.
		/// </summary>
		private OnShareSuccessDelegate OnSuccess;
		private OnShareSuccessDelegate OnFail;

		/// <summary>
		/// The first access builds a new GameObject carrying this component, and later accesses
		/// return that same component.
		/// </summary>
		public static InviteFB Instance {
				get {
						if (mInstance == null) {
								GameObject go = new GameObject ("_InviteFB");
								mInstance = go.AddComponent<InviteFB> ();
						}
						return mInstance;
				}
		}

		public static void InviteFriend (int maxFreinds, OnShareSuccessDelegate OnShareSuccess, OnShareSuccessDelegate OnShareFail)
		{
				Instance.InviteSelectedFriend (maxFreinds, OnShareSuccess, OnShareFail);
		}

		public static void InviteFriend (int maxFreinds)
		{
				Instance.InviteSelectedFriend (maxFreinds, null, null);
		}

		private Texture2D lastResponseTexture;

		public string ApiQuery = string.Empty;
		public string FriendSelectorTitle = string.Empty;
		public string FriendSelectorMessage = "Derp";
		public string FriendSelectorFilters = "[\"all\",\"app_users\",\"app_non_users\"]";
		public string FriendSelectorData = "{}";
		public string FriendSelectorExcludeIds = string.Empty;
		public string FriendSelectorMax = string.Empty;

		private string lastResponse;

		private void InviteSelectedFriend (int maxFreinds, OnShareSuccessDelegate OnShareSuccess, OnShareSuccessDelegate OnShareFail)
		{
				OnSuccess = OnShareSuccess;
				OnFail = OnShareFail;
				// Zero or negative counts fall back to 50, so InviteFriend(0) requests limit=50.
				if (maxFreinds <= 0)
						maxFreinds = 50;
				CallFBAPI ("/v2.1/me/invitable_friends?limit=" + maxFreinds, Callback);
		}

		private void PermissionCallback (FBResult result)
		{

				if (!String.IsNullOrEmpty (result.Error)) {
						Debug.Log ("Error Response:\n" + result.Error);
				} else {

						Debug.Log ("Get user's permissions was successful!");
						Debug.Log ("Result: " + result.Text);
						var dict = Json.Deserialize (result.Text) as Dictionary<string, object>;

						IDictionary permissions = dict;

						// Revokes the app's permissions and logs out when user_friends is listed
						// but its status is not granted.
						foreach (IDictionary permission in (List<object>)permissions["data"]) {

								if ((string)permission ["permission"] == "user_friends") {
										string status = (string)permission ["status"];
										if (status != "granted") {
												FB.API ("me/permissions",Facebook.HttpMethod.DELETE, null, null);
												FB.Logout ();
										}
								}
						}
				}

		}

		public void CallFBAPI (string Api_Query)
		{
				// ApiQuery is stored because CallbackAppRequest checks it for a picture request.
				ApiQuery = Api_Query;
				FB.API (ApiQuery, Facebook.HttpMethod.GET, Callback, null);
		}

		public void CallFBAPI (string Api_Query, FacebookDelegate callback)
		{
				ApiQuery = Api_Query;
				FB.API (ApiQuery, Facebook.HttpMethod.GET, callback, null);
		}

		private void Callback (FBResult result)
		{
				if (!String.IsNullOrEmpty (result.Error)) {

						if (OnFail != null)
								OnFail (0);
						lastResponse = "Error Response:\n" + result.Error;
				} else {

						// The response must hold a data list whose entries carry id, name and
						// picture.data.url, or the casts and lookups throw; ids are copied in list
						// order.
						var dict = Json.Deserialize (result.Text) as Dictionary<string, object>;

						List < object > data = (List < object >)dict ["data"];
						string[] listID = new string[data.Count];
						for (int i = 0; i < data.Count; i++) {
								var friend = (Dictionary<string,object>)data [i];
								var friendId = (string)friend ["id"];
								var friendName = (string)friend ["name"];
								var friendPicture = (Dictionary<string,object>)friend ["picture"];
								var friendData = (Dictionary<string,object>)friendPicture ["data"];
								var friendAvator = (string)friendData ["url"];

								listID [i] = friendId;
						}

						CallAppRequest (listID);
				}
		}

		public void CallAppRequest (string message, string title, string[] to = null)
		{

				FriendSelectorMessage = message;
				FriendSelectorTitle = title;
				CallAppRequest (to);
		}

		public void CallAppRequest (string[] to = null)
		{

				int? maxRecipients = null;
				// An empty FriendSelectorMax leaves no recipient cap, and an unparsable one is
				// logged and also leaves the cap unset.
				if (FriendSelectorMax != string.Empty) {
						try {
								maxRecipients = Int32.Parse (FriendSelectorMax);
						} catch (Exception ex) {
								Debug.LogError (ex.Message);
						}
				}

				// Comma-separated ids to exclude, or null when the field is empty.
				string[] excludeIds = FriendSelectorExcludeIds == string.Empty ? null : FriendSelectorExcludeIds.Split (',');

				List<object> filters = null;

				if (!String.IsNullOrEmpty (FriendSelectorFilters)) {
						try {
								filters = Json.Deserialize (FriendSelectorFilters) as List<object>;
						} catch {
								// Malformed filter JSON surfaces as a plain exception that drops
								// the parser's details.
								throw new Exception ("JSON Parse error");
						}
				}

				FB.AppRequest (this.FriendSelectorMessage, to, null, excludeIds, maxRecipients, this.FriendSelectorData, this.FriendSelectorTitle, CallbackAppRequest);
		}

		private void CallbackAppRequest (FBResult result)
		{
				lastResponseTexture = null;
				// Some platforms return the empty string instead of null.
				if (!String.IsNullOrEmpty (result.Error)) {
						lastResponse = "Error Response:\n" + result.Error;
				} else if (!ApiQuery.Contains ("/picture")) {
						lastResponse = "Success Response:\n" + result.Text;
				} else {
						lastResponseTexture = result.Texture;
						lastResponse = "Success Response:\n" + result.Text + " | " + result.ToString ();
				}
        
                Debug.Log("CallbackAppRequest: "+lastResponse);
                
				// result.Text is parsed on both the error and the success path, and a to list in
				// it decides the success count.
				var dict = (Dictionary<string, object>)Json.Deserialize (result.Text);
				List <object> items = null;
				if (dict.ContainsKey ("to")) {
						items = (List<object>)dict ["to"] ;
				}
                if(dict.ContainsKey("request"))
                {
                    Debug.Log((string)dict["request"]+" request- ---");
                }
		

		
				if (items != null && items.Count > 0) {
						string[] listId = new string[items.Count];
						for (int i = 0; i < items.Count; i++) {
								listId [i] = items [i].ToString ();
						}
						// Success fires only when there is at least one recipient: a to list of
						// three ids calls OnSuccess(3).
						if (listId.Length > 0 && OnSuccess != null)
								OnSuccess (listId.Length);
				}

		}
}
