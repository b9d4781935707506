/*
 * Drives a ranking screen: Awake shrinks it on screens near 4:3, then Show displays loading while
 * a coroutine checks the connection. If connected, ShowAnimate hides loading, plays the show tween
 * and fills the tabs from the rank data in GameContext; otherwise a popup reports no connection.
 * The back button and the Escape key both fade to HomeScene.
 */
using UnityEngine;
using JsonFx.Json;
using System.Collections;
using PriraDor;
using System.Security.Cryptography;

public class RankManager : MonoBehaviour
{
	public TweenPositionManager tweenManager;
	public UIButton backButton;
	public TabItem[] tabItem;
	private bool isShow = false;
	
	private ArrayList ranksItems = new ArrayList();

	private bool isRankResponse = false;

	private UIToggle activeTab;

	private string downloadUrl = string.Empty;

	void OnEnable ()
	{
		if (backButton != null) {
			UIUtils.RegisterButtonListener(backButton , OnBackClick);
		}
	}

	void OnDisable ()
	{
		if (backButton != null) {
			UIUtils.UnRegisterButtonListener(backButton , OnBackClick);
		}
	}
	
	public bool IsShow ()
	{
		return isShow;
	}

	/// <summary>
	/// Each rank item goes to the tab at the same index, so tabItem must have at least as many
	/// entries as the response has items.
	/// </summary>
	public void OnRankRespone (SCERankRespone rankInfo)
	{
		isRankResponse = true;

		ranksItems = rankInfo.getRankItems();

		int tabIndex = 0;

		foreach (ERankItem rankItem in ranksItems)
		{
			tabItem[tabIndex].SetData(rankItem);

			tabIndex++;
		}

		isShow = true;
	}

	private void ShowAnimate ()
	{
		isShow = true;
		
		LoadingSystem.Instance.HideLoading ();
		
		tweenManager.StartShowAnimation ();

		OnRankRespone(GameContext.Instance.rankData);
	}

	public void OnClickDownload ()
	{
		if (downloadUrl != string.Empty)
		{
			Application.OpenURL(downloadUrl);
		}
	}
	
	void Awake ()
	{
		// Width times three over height equals 4 at exactly 4:3. For example, 1024x768 gives 4.0
		// and is scaled to 0.88, while 1920x1080 gives about 5.33 and keeps its scale.
		float ratio = Screen.width * 3f / Screen.height;

		if (ratio <= 4.01f)
		{
			transform.localScale = new Vector3(0.88f, 0.88f, 0.88f);
		}

		Show ();
	}
	
	public void Show ()
	{
		LoadingSystem.Instance.ShowLoading ();
		
		StartCoroutine(NetworkUtils.CheckInternetConnection((bool isConnected)=>{				
			if (isConnected) {
				ShowAnimate();
			} else {
				PopupSystem.Instance.ShowPopupInform (Language.INFORM_TITLE, Language.NO_CONNECTION);
				LoadingSystem.Instance.HideLoading ();
			}
		}));
	}
	
	public void Hide ()
	{
		isShow = false;
		tweenManager.StartHideAnimation ();
	}
	
	void OnBackClick ()
	{
		PriraDor.SoundManager.Instance.playSfx("click1");
		AutoFade.LoadLevel ("HomeScene", HomeManager.FADE_TIME, HomeManager.FADE_TIME, HomeManager.COLOR);
	}
	
	void Update ()
	{
		if (Input.GetKeyDown (KeyCode.Escape)) {
			AutoFade.LoadLevel ("HomeScene", HomeManager.FADE_TIME, HomeManager.FADE_TIME, HomeManager.COLOR);
		}
	}

	public void OnTabChange ()
	{
		// The click sound plays only after the ranks are shown, and only when the toggled item's
		// name differs from the previously stored tab's name.
		if ((isShow == true) && (UIToggle.current.name != activeTab.name))
		{
			PriraDor.SoundManager.Instance.playSfx("click");
		}
		
		activeTab = UIToggle.current;
	}
}
