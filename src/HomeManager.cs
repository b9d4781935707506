using UnityEngine;
using PriraDor;

/// <summary>
/// Home screen (HomeScene), the hub every other screen returns to. Each button opens one screen;
/// the buttons are registered while the screen is enabled, as the other screens do.
/// </summary>
public class HomeManager : MonoBehaviour {
	// Fade used by every AutoFade.LoadLevel call between screens.
	public const float FADE_TIME = 0.5f;
	public static readonly Color COLOR = Color.black;

	public UIButton playButton;
	public UIButton arenaButton;
	public UIButton bookButton;
	public UIButton rankButton;
	public UIButton shopButton;
	public UIButton loginButton;
	public UIButton freeCoinsButton;
	public UIButton quitButton;
	public UIButton inviteButton;
	public UIButton shareButton;

	void OnEnable() {
		PriraDor.UIUtils.RegisterButtonListener(playButton, OnPlayClick);
		PriraDor.UIUtils.RegisterButtonListener(arenaButton, OnArenaClick);
		PriraDor.UIUtils.RegisterButtonListener(bookButton, OnBookClick);
		PriraDor.UIUtils.RegisterButtonListener(rankButton, OnRankClick);
		PriraDor.UIUtils.RegisterButtonListener(shopButton, OnShopClick);
		PriraDor.UIUtils.RegisterButtonListener(loginButton, OnLoginClick);
		PriraDor.UIUtils.RegisterButtonListener(freeCoinsButton, OnFreeCoinsClick);
		PriraDor.UIUtils.RegisterButtonListener(quitButton, OnQuitClick);
		PriraDor.UIUtils.RegisterButtonListener(inviteButton, OnInviteClick);
		PriraDor.UIUtils.RegisterButtonListener(shareButton, OnShareClick);
	}

	void OnDisable() {
		PriraDor.UIUtils.UnRegisterButtonListener(playButton, OnPlayClick);
		PriraDor.UIUtils.UnRegisterButtonListener(arenaButton, OnArenaClick);
		PriraDor.UIUtils.UnRegisterButtonListener(bookButton, OnBookClick);
		PriraDor.UIUtils.UnRegisterButtonListener(rankButton, OnRankClick);
		PriraDor.UIUtils.UnRegisterButtonListener(shopButton, OnShopClick);
		PriraDor.UIUtils.UnRegisterButtonListener(loginButton, OnLoginClick);
		PriraDor.UIUtils.UnRegisterButtonListener(freeCoinsButton, OnFreeCoinsClick);
		PriraDor.UIUtils.UnRegisterButtonListener(quitButton, OnQuitClick);
		PriraDor.UIUtils.UnRegisterButtonListener(inviteButton, OnInviteClick);
		PriraDor.UIUtils.UnRegisterButtonListener(shareButton, OnShareClick);
	}

	void Awake() {
		// Home ends any arena fight, so a campaign level played next loads its own level file.
		BattleFight.IsFightOnline = false;
	}

	void Start() {
		GameContext.Instance.isPlayingGame = false;
		Time.timeScale = 1;
		TapjoyManager.Instance.Connect();
	}

	void Update() {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			OnQuitClick();
		}
	}

	// campaign map
	public void OnPlayClick() {
		SoundManager.Instance.playSfx("click1");
		AutoFade.LoadLevel("MapScene", FADE_TIME, FADE_TIME, COLOR);
	}

	// arena lobby
	public void OnArenaClick() {
		SoundManager.Instance.playSfx("click1");
		AutoFade.LoadLevel("BattleScene", FADE_TIME, FADE_TIME, COLOR);
	}

	// troop book
	public void OnBookClick() {
		SoundManager.Instance.playSfx("click1");
		AutoFade.LoadLevel("BookScene", FADE_TIME, FADE_TIME, COLOR);
	}

	// The server's rank response opens RankScene.
	public void OnRankClick() {
		SoundManager.Instance.playSfx("click1");
		if (RenbeDor.ConnectionManager.Instance.isOnline) {
			ClientConnection.GetInstance.RequestRank();
		} else {
			PopupSystem.Instance.ShowPopupInform(Language.INFORM_TITLE, Language.NO_CONNECTION);
		}
	}

	public void OnShopClick() {
		ShopManager.Instance.Show();
	}

	public void OnLoginClick() {
		SoundManager.Instance.playSfx("click1");
		RenbeDor.BF.LoginFB();
	}

	// Facebook invite; invited friends earn the reward
	public void OnInviteClick() {
		SoundManager.Instance.playSfx("click1");
		RenbeDor.BF.InviteFB();
	}

	// Facebook feed post
	public void OnShareClick() {
		SoundManager.Instance.playSfx("click1");
		RenbeDor.BF.ShareFB();
	}

	// Tapjoy offer wall
	public void OnFreeCoinsClick() {
		SoundManager.Instance.playSfx("click1");
		TapjoyManager.Instance.ShowOffer();
	}

	public void OnQuitClick() {
		PopupSystem.Instance.ShowQuitGamePopup();
	}

	/// <summary>
	/// Called by GameContext after a Facebook login: the game starts on the map.
	/// </summary>
	public void OnLoginSuccess() {
		AutoFade.LoadLevel("MapScene", FADE_TIME, FADE_TIME, COLOR);
	}
}
