/*
 * Runs the in-battle pause popup. Show freezes game time and blocks input behind the popup, and
 * resuming restores the time scale and hides it. The menu and restart buttons pick an exit that
 * depends on whether the fight is online or a replayed history. The music and sound toggles keep a
 * crossed-out overlay in step with SoundTrackManager's settings, both at start and after each
 * toggle.
 */
using UnityEngine;
using PriraDor;

public class PopupPauseGame : MonoBehaviour {

    private static PopupPauseGame instance;
    public static PopupPauseGame GetInstance {
        get {
            // Looked up by the object name "_PopupPauseGame". GameObject.Find returns only active
            // objects, so the first access must happen while the popup is active.
            if (instance == null) { instance = GameObject.Find("_PopupPauseGame").GetComponent<PopupPauseGame>(); }
            return instance;
        }
    }

    private TweenScale tween;
    public GameObject fade;
    public UISprite btnMusic;
    public UISprite btnSound;

    public GameObject deactiveMusic;
    public GameObject deactiveSound;

    void Awake() {
        fade.SetActive(false);
        // The cached tween is used by Show, the resume handler and the online menu path.
        tween = GetComponent<TweenScale>();
    }

    void Start()
    {
        if (SoundTrackManager.GetInstance.musicEnable) {
            deactiveMusic.SetActive(false);
        } else {
            deactiveMusic.SetActive(true);
        }

        if (SoundTrackManager.GetInstance.soundEnable) {
            deactiveSound.SetActive(false);
        } else {
            deactiveSound.SetActive(true);
        }
    }

    public void Show() {
        // A time scale of 0 pauses the battle; OnClickPlay and OnClickMenu set it back before
        // leaving.
        Time.timeScale = 0f;
        fade.SetActive(true);
        tween.Play(true);
        GameManager.GetInstance.ShowBlock();
    }

    public void OnClickPlay() {
        SoundTrackManager.GetInstance.PLayButtonClick();

        if (BattleFight.IsFightOnline)
        {
            // Online fights resume at the speed chosen through ButtonSpeed rather than at 1.
            Time.timeScale = ButtonSpeed.speed;
        }
        else
        {
            Time.timeScale = 1;
        }
        GameManager.GetInstance.HideBlock();
        // Rewinding the tween lets the next Show play it from the start.
        tween.ResetToBeginning();
        gameObject.SetActive(false);
        GameManager.GetInstance.uiRootPopup.SetActive(false);
    }

    public void OnClickMenu() {
        // There are three exits. A replayed history returns to the battle scene. An online fight
        // is ended in place through the castle's CheckEndGame with reason 1. Any other game
        // returns to the map with music clip 1 faded in.
        if (BattleFight.IsPlayHistory)
        {
            Time.timeScale = 1;
            Application.LoadLevel("BattleScene");
            return;
        }
        if (BattleFight.IsFightOnline)
        {
            Time.timeScale = 1;            
            BattleFight.GetInstance.StopAllCoroutines();

            // Requires a scene object tagged "PriraRio-CastleTroop" that carries a Castle
            // component.
            var castle = GameObject.FindGameObjectWithTag("PriraRio-CastleTroop").GetComponent<Castle>();
            castle.reason = 1;
            castle.CheckEndGame();
            tween.ResetToBeginning();
            gameObject.SetActive(false);
            GameManager.GetInstance.uiRootPopup.SetActive(false);
            return;
        }
        TutorialGameManager.isRun = false;
        SoundTrackManager.GetInstance.PLayButtonClick();
        SoundManager.Instance.doMusicCrossFade(SoundManager.Instance.musicClips[1], 0, 1);
        Time.timeScale = 1;
        Application.LoadLevel("MapScene");
    }

    public void OnClickRestart() {
        // Restart does nothing in online fights.
        if (BattleFight.IsFightOnline) return;

        SoundTrackManager.GetInstance.PLayButtonClick();
        GameManager.GetInstance.ResetGame();
        Application.LoadLevel("MainGameScene");
    }

    public void OnClickMusic() {
        // After the save call, the overlay is shown whenever the setting reads as off.
        SoundTrackManager.GetInstance.SaveMusicSetting();
        if (SoundTrackManager.GetInstance.musicEnable) {
            deactiveMusic.SetActive(false);
        } else {
            deactiveMusic.SetActive(true);
        }
    }

    public void OnClickSound() {
        SoundTrackManager.GetInstance.SaveSoundSetting();
        if (SoundTrackManager.GetInstance.soundEnable) {
            deactiveSound.SetActive(false);
        } else {
            deactiveSound.SetActive(true);
        }
    }
}
