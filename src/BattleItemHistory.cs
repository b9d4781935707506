/*
 * Shows one row of the history list. Init displays the opponent's stats and the result, the replay
 * and revenge handlers send requests with the row's battle id, and the opponent's avatar is
 * fetched once when a profile id is present. Update starts the download on the first frame after
 * Init has built the avatar URL.
 */
using UnityEngine;
using System.Collections;

public class BattleItemHistory : MonoBehaviour
{
		public UILabel txtUserName;
		public UILabel txtMorale;
		public UILabel txtPower;
		public UILabel txtLevel;
		public UILabel txtResult;
		public UILabel txtTimer;
		public UILabel txtRewardMorale;
		/// <summary>
		/// haveData is set by Init only when an avatar URL exists, and avatarDownloaded makes
		/// Update start the download only once.
		/// </summary>
		bool haveData = false;
		string avatarUrl;
		bool avatarDownloaded = false;
		public UITexture UserAvatar;

		public BattleHistoryData.HistoryItem historyItem { get; set; }

		public void Init ()
		{
				Debug.Log (historyItem.oppName + " || " + historyItem.oppPower);
				txtUserName.text = historyItem.oppName;
				txtMorale.text = historyItem.oppMorale.ToString ();
				txtPower.text = historyItem.oppPower.ToString ();
				txtLevel.text = "LEVEL " + historyItem.oppLevel.ToString ();
				if (historyItem.isWin == 1) {
						txtResult.text = "VICTORY";
				} else {
						txtResult.color = new Color (0.7607843f, 0.13333334f, 0.13333334f);
						txtResult.text = "DEFEAT";
				}
				txtTimer.text = historyItem.time;
				txtRewardMorale.text = historyItem.getMorale.ToString ();


				if (!string.IsNullOrEmpty (historyItem.oppFbId)) {
						avatarUrl = "https://graph.facebook.com/" + historyItem.oppFbId + "/picture?type=large";
						haveData = true;
				}
		}

		public void OnClickReplay ()
		{
				PriraDor.SoundManager.Instance.playSfx ("click1");
				RenbeDor.ConnectionManager.Instance.Send (new CSEReplayFightReq (historyItem.battleId));
				// Match rewards for the replay come from this row: its coins, and its morale for
				// both morale values.
				BattleUtils.matchInfo = new MatchInfo (historyItem.getCoins, historyItem.getMorale, historyItem.getMorale);
		}

		public void OnClickRevenge ()
		{
				PriraDor.SoundManager.Instance.playSfx ("click1");
				RenbeDor.ConnectionManager.Instance.Send (new CSERevengeFightReq (historyItem.battleId));
		}

		void Update ()
		{
				if (!avatarDownloaded && haveData) {
						avatarDownloaded = true;
						Debug.Log (avatarUrl);
						StartCoroutine (DownloadImage (UserAvatar, avatarUrl));
				}
		}

		/// <summary>
		/// Polls each frame until the request finishes. It then sets the texture only if none is
		/// set yet and the shader lookup succeeds, ignores errors from reading the texture, and
		/// disposes the request.
		/// </summary>
		public IEnumerator DownloadImage (UITexture attachTexture, string url)
		{
				WWW www = new WWW (url);

				while (!www.isDone) {
						yield return null;
				}

				if (attachTexture.mainTexture == null) {
						try {
								Texture2D texFacebook = www.texture;

								Shader shader = Shader.Find ("Unlit/Transparent Colored");
								if (shader != null && texFacebook != null) {
										attachTexture.mainTexture = texFacebook;
								}
						} catch
						{
						}
				}
				www.Dispose ();
		}
}
