using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Era-advance button: shows the current age, glows while the next age is affordable, and runs a
/// timed upgrade that charges gold and food up front.
/// </summary>
public class AgeIconHandler : ButtonBase {
    public ProgressBarTimer progressBar;
    public tk2dSprite numberAge;
    public tk2dClippedSprite timer;

    private const string TOOL_AGE = "button_green lv2";
    private const string BRONZE_AGE = "button_green lv3";
    private const string IRON_AGE = "button_red lv4";
    
    private const string TOOL_AGE_ICON = "lv 2";
    private const string BRONZE_AGE_ICON = "lv 3";
    private const string IRON_AGE_ICON = "lv 4";

    public const int LEVEL_START_MODERN_AGE = 55;
    
    public GameObject coinPanel;
    public tk2dTextMesh txtCoin;

    private static AgeIconHandler instance;

    public int age {
        get;
        set;
    }

    public Cost ageCost {
        get;
        set;
    }

    public GameObject light;

    private Transform effectLevelUp;

    private Vector3 scale;
    private Vector3 scaleBegin;

    /// <summary>
    /// Glow state for CheckLight: 0 means not affordable, 1 means just became affordable, 2 means
    /// the glow tween is running. It is reset to 0 after each upgrade so the glow can start again
    /// for the next age.
    /// </summary>
    private int lightState = 0;

    public bool isUpgrade {
        get;
        set;
    }

    public static AgeIconHandler GetInstance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<AgeIconHandler>();
            }
            return instance;
        }
    }

    // Use this for initialization
    void Start () {
        effectLevelUp = GameObject.Find("EffectLevelUp").transform;
        
        // capnhat gia tri gold cho cua su kien update
        this.txtCoin.text = GameManager.GetInstance.GetCostByAge
            (GameManager.GetInstance.age + 1).gold.ToString();
        
        // neu o che do auto = true thi an panel coin di khong hien
        if (GameManager.GetInstance.IsAutoMode()) {
            coinPanel.SetActive(false);
        }

        // The glow starts hidden at scale 1.6; CheckLight later ping-pongs it toward 0.4.
        scaleBegin.x = 1.6f;
        scaleBegin.y = 1.6f;
        light.transform.localScale = scaleBegin;
        light.SetActive(false);
        if (!GameManager.GetInstance.IsAutoMode()) {
            // Polling only runs outside auto mode; SetSpriteIcon stops it once the last age is
            // reached.
            StartCoroutine("CheckLight");
        }
        SetSpriteIcon();
    }
    
    /// <summary>
    /// Polls every 0.5 s. The 1 to 2 step makes sure the ping-pong tween is started only once per
    /// affordable period rather than being stacked on every poll.
    /// </summary>
    IEnumerator CheckLight() {
        while(true) {
            yield return new WaitForSeconds(0.5f);
            if (IsEnoughtUpgradeAge() && lightState == 0) {
                lightState = 1;
            }
            if(!IsEnoughtUpgradeAge()){
                lightState = 0;
                light.SetActive(false);
            }
            if (lightState == 1) {            
                light.SetActive(true);
                scale.x = 0.4f;
                scale.y = 0.4f;
                LeanTween.scale(light, scale, 1.5f).setLoopPingPong();
                lightState = 2;
            }
        }
    }

    override public void OnClick(tk2dButton source) {
        // Neu la che do auto game play thi khong xet cac su kien click, hover vao button
        if (GameManager.GetInstance.IsAutoMode() || IsEndAge || isUpgrade)
        {
            return;
        }

        if (IsEnoughtUpgradeAge() == false)
        {                
            NoticeGame.GetInstance.ShowText(Language.MAIN_NOT_ENOUGHT_COIN);
            return;
        }

        TutorialGameManager.ActionButtonOnClick();

        SoundTrackManager.GetInstance.PLayButtonClick();

        // thuc hien nang cap tuoi
        this.UpgradeAge();
    }

    #region Public methods

    public void UpgradeAge()
    {
        UpgradeAge(null);
    }

    /// <summary>
    /// Charges the next age's cost immediately and changes the age only when the progress bar
    /// finishes. The callback runs after UpgradeAgeComplete.
    /// </summary>
    public void UpgradeAge(Action callback) {
        if (IsEndAge)
            return;
        
        age = GameManager.GetInstance.age + 1;

        scaleBegin.x = 1.6f;
        scaleBegin.y = 1.6f;
        // Stops the glow tween and restores the starting scale, so the next time it turns on it
        // begins from 1.6.
        LeanTween.cancel(light);
        light.transform.localScale = scaleBegin;
        light.SetActive(false);

        this.isUpgrade = true;

        // The bar's callback completes the upgrade, then calls the caller's callback, then stops
        // the bar.
        progressBar.Run(GameManager.GetInstance.timeUpgradeAge, (action) => {
            UpgradeAgeComplete();
            if (callback != null)
            {
                callback();
            }
            action.Stop();
        });      
        
        // thuc hien tru tien
        ageCost = GameManager.GetInstance.GetCostByAge(this.age);
        GameManager.GetInstance.UpdateCost(-ageCost.gold, -ageCost.food);
        
        // The last age (iron, or modern from LEVEL_START_MODERN_AGE on) has no further upgrade,
        // so the cost panel is hidden.
        if(this.age == (GameManager.GetInstance.currentLevel >= LEVEL_START_MODERN_AGE ? Constants.MODERN_AGE : Constants.IRON_AGE)) {
            this.coinPanel.SetActive(false);
        }        
    }

    /// <summary>
    /// Path with no timer and no cost: the age advances at once. Unlike UpgradeAgeComplete, it does
    /// not send SendUpgradeAge or update the coin text.
    /// </summary>
    public void UpgradeAgeOnline(Action callback) {

        SoundTrackManager.GetInstance.PlayUpgradeAge();

        this.age = GameManager.GetInstance.age + 1;
        GameManager.GetInstance.UpgradeAge (this.age);
        this.isUpgrade = false;
        this.SetSpriteIcon();

        // sau khi doi tuoi thanh cong thi cho light false roi hien thi neu 
        // thuoc du dk upgrade
        lightState = 0;

        if (callback != null)
        {
            callback();
        }
    }

    #endregion

    #region Utility method

    // Ham xu ly khi complete qua trinh update age
    public void UpgradeAgeComplete() {
        SoundTrackManager.GetInstance.PlayUpgradeAge();

        // The age is stored before the next cost is read, so the price shown is the one for age +
        // 1.
        GameManager.GetInstance.UpgradeAge (this.age);

        this.isUpgrade = false;

        // lay gia tri cua qua trinh upgrade tuoi tiep theo
        this.ageCost = GameManager.GetInstance.GetCostByAge(this.age + 1);
        this.txtCoin.text = this.ageCost.gold.ToString();
        
        this.SetSpriteIcon();

        // sau khi doi tuoi thanh cong thi cho light false roi hien thi neu 
        // thuoc du dk upgrade
        lightState = 0;

        TutorialGameManager.ActionComplete();

        ClientConnection.GetInstance.SendUpgradeAge(this.age);

        // Hieu ung upgradeage
        this.effectLevelUp.position = this.transform.position;
        // The level-up effect is moved onto the button, then parked far off-screen at
        // (100,100,100) after 0.4285714 s.
        LeanTween.delayedCall(0.4285714f, () => {
            effectLevelUp.position = Vector3.one * 100;
        });
    }

    private void SetSpriteIcon()
    {
        // Modern age reuses the bronze number icon and the iron timer sprite.
        if (IsToolAge)
        {
            this.numberAge.SetSprite(TOOL_AGE_ICON);
            this.timer.SetSprite(TOOL_AGE);
        }
        else if (IsBronzeAge)
        {
            this.numberAge.SetSprite(BRONZE_AGE_ICON);
            this.timer.SetSprite(BRONZE_AGE);
        }
        else if(IsIronAge) {
            this.numberAge.SetSprite(IRON_AGE_ICON);
            this.timer.SetSprite(IRON_AGE);
       
            // Polling stops once the iron age is the last age of the level.
            if (IsEndAge)
                StopAllCoroutines();
        }
        else if(IsModernAge)
        {
            this.numberAge.SetSprite(BRONZE_AGE_ICON);
            this.timer.SetSprite(IRON_AGE);
            
            // Neu tuoi da den la iron age thi dung cac coroutine lai
            StopAllCoroutines();
        }        
    }

    private IEnumerator Upgrade() {
        yield return new WaitForSeconds(GameManager.GetInstance.timeUpgradeAge);
        UpgradeAgeComplete();
    }

    /// <summary>
    /// Affordable only when both gold and food cover the next age's cost. This also refreshes
    /// ageCost as a side effect.
    /// </summary>
    public bool IsEnoughtUpgradeAge()
    {
        this.ageCost = GameManager.GetInstance.GetCostByAge(GameManager.GetInstance.age + 1);
        if (ageCost.gold <= GameManager.GetInstance.goldMine && ageCost.food <= GameManager.GetInstance.foodMine)
        {
            return true;
        }

        return false;
    }

    #endregion

    #region Properties

    // Phuong thuc kiem tra da Update den tuoi cuoi hay chua
    public bool IsEndAge {
        // The final age depends on the level: age 4 (modern) from level LEVEL_START_MODERN_AGE
        // onward, otherwise age 3 (iron).
        get {
            int currentLevel = GameManager.GetInstance.currentLevel;
            if (currentLevel >= AgeIconHandler.LEVEL_START_MODERN_AGE) {
                if(this.IsModernAge)
                    return true;
            }
            else if (this.IsIronAge) {
                return true;
            }            
            return false;
        }
    }

    // Phuong thuc kiem tra da cap nhat don tuoi faL chua
    public bool IsStoneAge {
        get {
            return GameManager.GetInstance.age == Constants.STONE_AGE;
        }
    }

    public bool IsToolAge {
        get {  
            return GameManager.GetInstance.age == Constants.TOOL_AGE;
        }
    }

    public bool IsBronzeAge {
        get {
            return GameManager.GetInstance.age == Constants.BRONZE_AGE;
        }
    }

    public bool IsIronAge {
        get {
            return GameManager.GetInstance.age == Constants.IRON_AGE;
        }
    }

    public bool IsModernAge {
        get {
            return GameManager.GetInstance.age == Constants.MODERN_AGE;
        }
    }


    #endregion
}
