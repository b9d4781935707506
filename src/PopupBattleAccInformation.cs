/*
 * An account information popup that fills its labels from BattleUtils.userAccountInfo. It uses the
 * locally stored coins and gems unless IsEnemy is set. Show slides the panel in and decides
 * whether a profile picture should be fetched. Update then starts one download per enable, and
 * OnDisable clears the texture and the flag so the next opening fetches again. Hide slides the
 * panel out and resets IsEnemy, and the name button sends a rename request.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupBattleAccInformation : MonoBehaviour
{
	private static PopupBattleAccInformation instance;

	public UILabel txtLocation;
	public UILabel txtCoins;
	public UILabel txtGems;
	public UILabel txtMorale;
	public UILabel txtPower;
	public UILabel txtAttack;
	public UILabel txtDefense;
	public UILabel txtWinCoins;
	public UILabel txtExp;
	public UISprite expBar;

	public UILabel txtUserName;
	public UILabel txtLevel;
	public UIButton buttonInputName;

	bool haveData = false;
	string avatarUrl;
	bool avatarDownloaded;
	public UITexture UserAvatar;
	/// <summary>
	/// Set by callers before Show; Hide resets it.
	/// </summary>
	public static bool IsEnemy;

	public static PopupBattleAccInformation GetInstance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<PopupBattleAccInformation>();
			}
			return instance;
		}
	}

	public void OnClickExit()
	{
		BattleManager.GetInstance.HideBlock();
		gameObject.SetActive(false);
	}

	private void Start()
	{
		PriraDor.UIUtils.RegisterButtonListener(buttonInputName, OnClickChangeName);
	}

	void OnDisable()
	{
		avatarDownloaded = false;
		UserAvatar.mainTexture = null;
	}

	public void Show()
	{
		LeanTween.moveLocalY(gameObject, 0, 0.5f).setEase(LeanTweenType.easeSpring);
		// The avatar URL is built from the Facebook id; with no id the texture is cleared and no
		// download starts.
		if (!string.IsNullOrEmpty(BattleUtils.userAccountInfo.fbId))
		{
			avatarUrl = "https://graph.facebook.com/" + BattleUtils.userAccountInfo.fbId + "/picture?type=large";
			haveData = true;
		}
		else
		{
			haveData = false;
			UserAvatar.mainTexture = null;
		}

		if (!string.IsNullOrEmpty(BattleUtils.userAccountInfo.name))
		{
			buttonInputName.gameObject.SetActive(false);
			txtUserName.text = BattleUtils.userAccountInfo.name;
		}
		else
		{
			buttonInputName.gameObject.SetActive(true);
		}

		// For an enemy the name input is always hidden, whatever the name check above decided.
		if (IsEnemy)
		{
			txtUserName.text = BattleUtils.userAccountInfo.name;
			buttonInputName.gameObject.SetActive(false);
		}


		txtLocation.text = BattleUtils.userAccountInfo.location;
		if (IsEnemy)
		{
			txtCoins.text = BattleUtils.userAccountInfo.coins + string.Empty;
			txtGems.text = BattleUtils.userAccountInfo.gems + string.Empty;
		}
		else
		{
			txtCoins.text = GameSharePref.GetCurrentCoins() + string.Empty;
			txtGems.text = GameSharePref.GetCurrentGems() + string.Empty;
		}
		txtExp.text = BattleUtils.userAccountInfo.currentExp + "/" + BattleUtils.userAccountInfo.nextLevelExp;
		txtMorale.text = BattleUtils.userAccountInfo.morale + string.Empty;
		txtPower.text = BattleUtils.userAccountInfo.power + string.Empty;
		txtAttack.text = BattleUtils.userAccountInfo.attackWin + "/" + BattleUtils.userAccountInfo.attackLost;
		txtDefense.text = BattleUtils.userAccountInfo.defenseWin + "/" + BattleUtils.userAccountInfo.defenseLost;
		txtWinCoins.text = "WIN COINS : " + BattleUtils.userAccountInfo.winCoins;
		txtLevel.text = BattleUtils.userAccountInfo.onlineLevel.ToString();
		CalLevel();
	}

	private void CalLevel()
	{
		int previousLevelExp = BattleUtils.userAccountInfo.previousLevelExp;
		int currentExp = BattleUtils.userAccountInfo.currentExp;
		int nextLevelExp = BattleUtils.userAccountInfo.nextLevelExp;

		// Progress within the current level: previous 100, current 150 and next 200 give
		// (150-100)/(200-100) = 0.5.
		float rate = (float)(currentExp - previousLevelExp) / (float)(nextLevelExp - previousLevelExp);
		expBar.fillAmount = rate;
	}

	public void Hide()
	{
		PriraDor.SoundManager.Instance.playSfx("click");
		// The panel slides to y 1500 over 0.2 s and only then hides the block, the UI root and
		// itself; IsEnemy is reset at once, before the slide ends.
		LeanTween.moveLocalY(gameObject, 1500, 0.2f).setOnComplete(() =>
	   {
		   if (BattleManager.GetInstance != null)
		   {
			   BattleManager.GetInstance.HideBlock();
			   BattleManager.GetInstance.uiRoot.SetActive(false);
		   }


		   gameObject.SetActive(false);
	   });

		IsEnemy = false;
	}

	void Update()
	{
		// avatarDownloaded is set before the coroutine starts so later frames do not start a
		// second download.
		if (!avatarDownloaded && haveData)
		{
			avatarDownloaded = true;
			StartCoroutine(DownloadImage(UserAvatar, avatarUrl));
		}
	}

	public IEnumerator DownloadImage(UITexture attachTexture, string url)
	{
		WWW www = new WWW(url);

		while (!www.isDone)
		{
			yield return null;
		}

		// The texture is applied only if none is set yet and the named shader is found; any
		// exception while reading the texture is swallowed.
		if (attachTexture.mainTexture == null)
		{
			try
			{
				Texture2D texture = www.texture;
				Shader shader = Shader.Find("Unlit/Transparent Colored");

				if (shader != null && texture != null)
				{
					attachTexture.mainTexture = texture;
				}

			}
			catch
			{
				// ignore it
			}
		}
		www.Dispose();
	}

	public void OnClickChangeName()
	{
		PriraDor.SoundManager.Instance.playSfx("click");

		TextInput.Instance.ShowTextBox("Input Name", newName =>
		{
			// The request is sent and the label updated without waiting for a server reply.
			RenbeDor.ConnectionManager.Instance.Send(new CSEUpdateAccountFullnameReq(newName));
			HintSystem.Instance.ShowHint("Your name has changed", Vector3.zero, 1.5f);
			buttonInputName.gameObject.SetActive(false);
			txtUserName.text = newName;
		});
	}
}
