/*
 * Drives the level-select map. Start reads the saved map state and max level, snaps the map near
 * that level, builds one star widget per grid item, then starts AutoScrollMap. A chain of
 * callbacks follows: AutoScrollMap tweens to OnAutoScrollFinish, the star animation calls
 * OnStarAnimateFinish, and a second scroll leads to EnableNextLevel and ShowPointer. These steps
 * share autoScrollCount, nextLevel and passGroupLevel, so their order matters.
 */
using UnityEngine;
using System.Collections;
using PriraDor;
using UIGame;

/// <summary>
/// Values are compared with the int returned by GameSharePref.GetMapState and passed to
/// SaveMapState.
/// </summary>
public struct MapState
{
    public static int SHOW_ONLY = 0;
    public static int PASS_LEVEL = 1;
    public static int PASS_OLD_LEVEL = 2;
}

public class UIMapManager : MonoBehaviour {
	public	int maxPassLevel;
	/// <summary>
	/// Star totals needed at the two gates. They are floats, so they print unchanged in the
	/// "have/need" labels.
	/// </summary>
	private const float gate12RequiredStar = 50;
	private const float gate23RequiredStar = 105;
	private float currScrollValue;
	/// <summary>
	/// Index i holds the StarManager for level i + 1. UpdateView fills it, and the later callbacks
	/// cast entries back to UIGame.StarManager.
	/// </summary>
	private ArrayList starManagers = new ArrayList();
	public UIGame.StarManager starManager;
    private int state;

	// show star pointer
	public GameObject Pointer;
    public UILabel TotalStar12;
    public UILabel TotalStar23;
    public UIButton lock12;
    public UIButton lock23;
    public GameObject gate12;
    public GameObject map;
    public GridManager gridLevel;
    public UIScrollBar scrollBar;
    public UIButton backButton;

    /// <summary>
    /// Stays -1 until OnStarAnimateFinish sets it, or OnAutoScrollFinish sets it in SHOW_ONLY
    /// state.
    /// </summary>
    private int nextLevel = -1;
    public int currentLevel = -1;

    /// <summary>
    /// Counts finished auto-scrolls. Pass 1 reveals the played level and pass 2 opens the next one.
    /// </summary>
    private int autoScrollCount = 1;
    private bool passGroupLevel = true;

    private void OnEnable()
    {
        gridLevel.RegisterItemClickListener(OnItemLevelClick);
        UIUtils.RegisterButtonListener(backButton, OnButtonBackClick);
    }
    private void OnDisable()
    {
        gridLevel.UnregisterItemClickListener(OnItemLevelClick);
        UIUtils.UnRegisterButtonListener(backButton, OnButtonBackClick);
    }

    void Start () {
        GameContext.Instance.isPlayingGame = false;
        Time.timeScale = 1;
        state = GameSharePref.GetMapState();
        maxPassLevel = GameSharePref.GetMaxCurrentLevel();
        // Snaps one item short of where the first auto-scroll goes. With maxPassLevel 10 the map
        // snaps to grid item 7 (level 8), then AutoScrollMap(level 9) tweens on to item 8 (level
        // 9).
        int pointerLevel = maxPassLevel - 2;
        if (state == MapState.PASS_OLD_LEVEL)
        {
            currentLevel = GameSharePref.GetCurrentLevel();
            pointerLevel = currentLevel - 2;
        }
        // A 0.01 s tween acts as an immediate jump.
        LeanTween.moveLocalX(map, getLevelXPos(pointerLevel), 0.01f);
        // passGroupLevel must be set here, before any callback in the scroll chain reads it.
        CheckPassGroupLevel();
		// UpdateView must fill starManagers before OnAutoScrollFinish indexes it, half a second
		// later.
		UpdateView();
        lock12.normalSprite = "khung_khoa_ 2";
        lock12.SetState(UIButtonColor.State.Disabled, true);
        lock23.normalSprite = "khung_khoa_ 2";
        lock23.SetState(UIButtonColor.State.Disabled, true);
        Invoke("AutoScrollMap", 0.5f);
        Handheld.StopActivityIndicator();
	}

    /// <summary>
    /// index is zero-based, so grid item 0 starts level 1.
    /// </summary>
    void OnItemLevelClick(int index)
    {
        SoundManager.Instance.playSfx("popup_show");
        int maxLevel = GameSharePref.GetMaxCurrentLevel();
        // A level just passed raises the saved max level only once the player leaves the map by
        // picking a level.
        if (GameSharePref.GetMapState() == MapState.PASS_LEVEL)
        {
            GameSharePref.SaveMaxCurrentLevel(maxLevel + 1);
        }
        // Resetting to SHOW_ONLY keeps the star and unlock animations from replaying when the map
        // is next shown.
        GameSharePref.SaveMapState(MapState.SHOW_ONLY, false);
        int currentLevel = index + 1;
        GameSharePref.SaveCurrentLevel(currentLevel);
        LoadMainGameScene();
    }
    void LoadMainGameScene()
    {
        SoundManager.Instance.Destroy();
        GameContext.Instance.isPlayingGame = true;
        AutoFade.LoadLevel("MainGameScene", HomeManager.FADE_TIME, HomeManager.FADE_TIME, HomeManager.COLOR);
    }


	// Update is called once per frame
	void Update () {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            SoundManager.Instance.doMusicCrossFade(SoundManager.Instance.musicClips[0], 1f);
            AutoFade.LoadLevel("HomeScene", HomeManager.FADE_TIME, HomeManager.FADE_TIME, HomeManager.COLOR);
		}
		// Caps the scrollbar at 0.85 every frame.
		if(scrollBar.value > 0.85f){
			scrollBar.value = 0.85f;
		}
	}

    public void OnStarAnimateFinish(int level)
    {
        // Runs before the invoked methods fire, so nextLevel set below is what AnimateGroupLevel
        // and the second scroll read.
        Invoke("AnimateGroupLevel", 0.5f);
        // When a gate is still locked, there is no second scroll and so no EnableNextLevel.
        if (passGroupLevel)
        {
		    Invoke("AutoScrollMap", 1f);
        }
		if(state == MapState.PASS_OLD_LEVEL){
			nextLevel = currentLevel + 1;
		}else{
			nextLevel = maxPassLevel + 1;
		}
	}
	
	/// <summary>
	/// nextLevel indexes starManagers and the grid as nextLevel - 1; past the grid's last level
	/// there is none to open.
	/// </summary>
	public void EnableNextLevel(){
        // In SHOW_ONLY state nextLevel equals maxPassLevel (set in OnAutoScrollFinish), so this
        // re-highlights the highest unlocked level.
        if ((passGroupLevel || state == MapState.SHOW_ONLY) && nextLevel <= starManagers.Count)
        {
            UIGame.StarManager star = (UIGame.StarManager)starManagers[nextLevel - 1];
            star.ShowDisableAllStar();
            EnableLevel(gridLevel.GetItem(nextLevel - 1), true);
            Invoke("ShowPointer", 0.2f);
        }
	}

    public void ShowPointer()
    {
        Pointer.SetActive(true);
        // Puts the pointer on the same grid item that EnableNextLevel just enabled.
        Pointer.transform.position = gridLevel.GetItem(nextLevel - 1).transform.position;
    }

    public void OnButtonBackClick()
    {
        SoundManager.Instance.playSfx("click");
        AutoFade.LoadLevel("HomeScene",HomeManager.FADE_TIME,HomeManager.FADE_TIME,HomeManager.COLOR);
    }

    /// <summary>
    /// Turning off the BoxCollider blocks clicks. A disabled item is also hidden entirely, not just
    /// greyed.
    /// </summary>
    void EnableLevel(GridItem button, bool isActive)
    {
        button.gameObject.GetComponent<BoxCollider>().enabled = isActive;
        UIButtonColor.State stateType = UIButtonColor.State.Normal;
        if (!isActive)
        {
            stateType = UIButtonColor.State.Disabled;
        }
        button.GetComponent<UIButton>().SetState(stateType, true);
        if (isActive)
        {
            button.gameObject.SetActive(true);
        }
        else
        {
            button.gameObject.SetActive(false);
        }
    }

    public void AutoScrollMap()
    {
        int totalStar = GameSharePref.GetTotalStar();
        // The three checks use the saved total stars and max level against each gate's threshold.
        // Gate 1-2 is hidden at max level 26 or more, and its lock turns Normal only above 26.
        if (GameSharePref.GetMaxCurrentLevel() > 51 && totalStar >= gate23RequiredStar)
        {
            lock23.SetState(UIButtonColor.State.Normal, true);
        }
        if (GameSharePref.GetMaxCurrentLevel() >= 26 && totalStar >= gate12RequiredStar)
        {
            gate12.SetActive(false);
        }
        if (GameSharePref.GetMaxCurrentLevel() > 26 && totalStar >= gate12RequiredStar)
        {
            lock12.SetState(UIButtonColor.State.Normal, true);
        }
        float xPos = 0f;
        int level = 0;
        // The first pass targets the level just played. Later passes target nextLevel. If
        // nextLevel is past 50, level stays 0 and the map scrolls back to x = 0.
        if (autoScrollCount == 1)
        {
            if (state == MapState.PASS_OLD_LEVEL)
            {
                level = currentLevel - 1;
            }
            else
            {
                level = maxPassLevel - 1;
            }
        }
        else if(nextLevel <= 50)
        {
            level = nextLevel - 1;
        }
        LeanTween.moveLocalX(map, getLevelXPos(level), 0.5f).setOnComplete(OnAutoScrollFinish);
    }
    /// <summary>
    /// Turns a level number into the map's local x. Level 0 or below gives 0. Otherwise the map
    /// moves to the negated local x of item level - 1 plus 511, clamped to [-3945, 0]. An item at x
    /// = 2000 gives -1489, and one at x = 100 gives 411, clamped to 0.
    /// </summary>
    float getLevelXPos(int level)
    {
        if (level <= 0)return 0;
        float x = -gridLevel.GetItem(level - 1).gameObject.transform.localPosition.x + 511;
        if (x > 0)
        {
            x = 0;
        }
        if (x < -3945)
        {
            x = -3945;
        }
        return x;
    }

    void OnAutoScrollFinish()
    {
        if (autoScrollCount == 1)
        {
            // The star animation calls back OnStarAnimateFinish, which continues the chain.
            if (state == MapState.PASS_LEVEL)
            {
                ((UIGame.StarManager)starManagers[maxPassLevel - 1]).StartAnimateStar(GameSharePref.GetLevelStar(maxPassLevel),OnStarAnimateFinish);
            }
            else if (state == MapState.PASS_OLD_LEVEL)
            {
                // A replayed level animates only when it scored more stars than before. No
                // callback is passed, so the chain stops here.
                if (GameSharePref.GetOldLevelStar() < GameSharePref.GetLevelStar(currentLevel))
                {
                    ((UIGame.StarManager)starManagers[currentLevel - 1]).StartAnimateStar(GameSharePref.GetLevelStar(currentLevel), null);
                }
            }
            else
            {
                // With nothing just played, the current max level is highlighted right away.
                nextLevel = maxPassLevel;
                EnableNextLevel();
            }
        }
        else if (autoScrollCount == 2)
        {
            // The second pass opens the next level 0.8 s later. Passes after that do nothing, but
            // the count still rises.
            SoundManager.Instance.playSfx("start_play");
            Invoke("EnableNextLevel", 0.8f);
        }
        autoScrollCount++;
    }
	
	void UpdateView () {
		Vector3 offset = new Vector3(0, 0.07f, 0);
		for(int i = 0; i < gridLevel.Size; i++){
            // Items up to maxPassLevel are active and clickable, and the rest are hidden.
            EnableLevel(gridLevel.GetItem(i), i + 1 <= maxPassLevel ? true : false);
			Transform itemTransform = gridLevel.GetItem(i).gameObject.transform;
			// Each star widget is placed 0.07 world units above its item. It is then moved under
			// the item's parent, and its local scale is reset to 1 after the reparent.
			UIGame.StarManager star = (UIGame.StarManager) Instantiate(starManager, itemTransform.position + offset,Quaternion.Euler(Vector3.zero));
			Transform starTransform = star.gameObject.transform;
			starTransform.transform.parent = itemTransform.parent;
			starTransform.localScale = Vector3.one;
			starManagers.Add(star);
			star.Init(i+1,maxPassLevel);
		}
	}
    public void CheckPassGroupLevel()
    {
        int totalStar12 = 0;
        int totalStar23 = 0;
        // Sums saved stars for levels 1 up to the max level. Levels below 25 also feed
        // totalStar12.
        for (int i = 1; i <= GameSharePref.GetMaxCurrentLevel(); i++){
            if(i < 25){
                totalStar12 += GameSharePref.GetLevelStar(i);
            }
            totalStar23 += GameSharePref.GetLevelStar(i);
        }
        TotalStar12.text = totalStar12 + "/" + gate12RequiredStar;
        TotalStar23.text = totalStar23 + "/" + gate23RequiredStar;
        // Only a max level sitting exactly at a gate (25 or 50) with too few stars blocks the
        // second scroll. For example, maxPassLevel 25 with 40 stars sets passGroupLevel to false.
        if(maxPassLevel == 25 && totalStar23 < gate12RequiredStar){
            passGroupLevel = false;
        }
        if(maxPassLevel == 50 && totalStar23 < gate23RequiredStar){
            passGroupLevel = false;
        }
    }
    public void AnimateGroupLevel()
    {
        int totalStar23 = GameSharePref.GetTotalStar();
        // nextLevel 26 is the first level behind gate 1-2. Short of stars, the label starts
        // pulsing and the gate shows. Otherwise the lock brightens and the gate opens after 3 s.
        if (nextLevel == 26)
        {
            if (totalStar23 < gate12RequiredStar)
            {
                TotalStar12.gameObject.GetComponent<TweenScale>().enabled = true;
                gate12.SetActive(true);
            }
            else
            {
                lock12.SetState(UIButtonColor.State.Normal, true);
                Invoke("OpenGate12", 3);
            }
        }
        // At gate 2-3 the label only pulses when stars are short. The gate object is not touched
        // here.
        if (nextLevel == 51)
        {
            if (totalStar23 < gate23RequiredStar)
            {
                TotalStar23.gameObject.GetComponent<TweenScale>().enabled = true;
            }
        }
    }
    void OpenGate12()
    {
        gate12.SetActive(false);
    }

    public void Show()
    {
        // The object must be active before its tween component can animate it in.
        gameObject.SetActive(true);
        GetComponent<TweenPositionManager>().StartShowAnimation();
    }
}
