/*
 * Runs the matchmaking board. Awake starts the first search and marks it in progress. Depending on
 * the result, FindSuccess or NotFound fills or settles the two AvatarGame cards and clears the
 * in-progress flag. OnClickNext charges coins and starts another search, and OnClickAttack spends
 * stamina and sends the attack request. StartFight then loads the battle scene. IsFind guards
 * against a second search while one is pending.
 */
using UnityEngine;

public class BoardManager : MonoBehaviour {
    private static BoardManager instance;

    /// <summary>
    /// Finds the scene instance on first access and caches it; the result is null if no
    /// BoardManager is loaded.
    /// </summary>
    public static BoardManager GetInstance
    {
        get 
        {
            if (instance == null)
            {
                instance = GameObject.FindObjectOfType<BoardManager>();
            }
            return instance;
        }
    }

    public UILabel txtCoinNext;
    public UILabel txtWinCoin;
    public UILabel txtWinMorale;
    public UILabel txtLoseMorale;
    public UILabel txtStamina;
    public AvatarGame avatarTroop;
    public AvatarGame avatarEnemy;
    public GameObject panelAtack;
    /// <summary>
    /// True from a search request until FindSuccess or NotFound, and used to block OnClickNext
    /// during that time.
    /// </summary>
    private bool IsFind;
    private TweenPosition avatarTroopTween;
    private TweenPosition avatarEnemyTween;

    private Vector3 posAttack;

    public GameObject popupInfo;
    public GameObject loading;
    void Awake() {
        StaminaTimer.GetInstance.AwaitNetwork();
        // Caches the attack panel's starting position so that OnClickNext can put it back off its
        // shown spot.
        posAttack = panelAtack.transform.localPosition;
        avatarTroopTween = avatarTroop.GetComponent<TweenPosition>();
        avatarEnemyTween = avatarEnemy.GetComponent<TweenPosition>();
        // The label shows what the next search will cost, and the first search is sent without
        // charging it.
        txtCoinNext.text = BattleUtils.GetInstance.GetFindCost().ToString();
        BattleFight.GetInstance.MergeDataFight(false);
        ClientConnection.GetInstance.FindMatch();
        IsFind = true;
        if (TutorialGameManager.isRun)
        {
            PriraDor.UIUtils.LoadPrefab("_Tutorial", true,false);
        } 

        txtStamina.text = "Stamina: " + BattleUtils.statmina_cost;
    }

    public void FindSuccess(int winCoins,int winMorale,int loseMorale) {
        StaminaTimer.GetInstance.DestroyAwait();
        avatarTroop.SetData();
        avatarEnemy.SetData();
        // Slides the attack panel to y = 27.1, and only once it arrives does the tutorial point at
        // the attack button.
        LeanTween.moveLocalY(panelAtack, 27.1f, 0.5f).setEase(LeanTweenType.easeSpring).setOnComplete(() =>
            {
                if (TutorialGameManager.isRun) {
                    TutorialGameManager.GetInstance.ShowArrowToClickAttackButton();
                        }
            });
        txtWinCoin.text = winCoins.ToString();
        txtWinMorale.text = "Win " + winMorale.ToString();
        txtLoseMorale.text = "Lose " + loseMorale.ToString();
        IsFind = false;
        // Stores the rewards as the current match info for use after this scene.
        BattleUtils.matchInfo = new MatchInfo(winCoins,winMorale,loseMorale);
    }

    public void StartFight() {
        if (TutorialGameManager.isRun)
        {
            // Counts tutorial battles; OnClickAttack checks this counter against 1.
            TutorialGameManager.battleTypeTut += 1;
        }
        // Merges the fight data with true before the battle scene loads, whereas Awake merges it
        // with false.
        BattleFight.GetInstance.MergeDataFight(true);
        Application.LoadLevel("MainGameScene");
    }

    public void NotFound()
    {
        StaminaTimer.GetInstance.DestroyAwait();
        avatarEnemy.DataNotFound();
        IsFind = false;
    }

    public void OnClickBack() {
        PriraDor.SoundManager.Instance.playSfx("click1");
        // The tutorial keeps the player on this board.
        if (TutorialGameManager.isRun) {
            return;
        }
        Application.LoadLevel("BattleScene");
    }
    public void OnClickNext() {
        PriraDor.SoundManager.Instance.playSfx("click1");
        if (!RenbeDor.ConnectionManager.Instance.isOnline)
        {
            HintSystem.Instance.ShowHint(Language.NO_CONNECTION, Vector3.zero,1,20,500);
            return;
        }
        // Extra searches are refused while one is pending and during the tutorial.
        if (IsFind || TutorialGameManager.isRun) {
            return;
        }
        int coins = GameSharePref.GetCurrentCoins();
        if (coins < BattleUtils.GetInstance.GetFindCost()) {
            HintSystem.Instance.ShowHint(Language.NOT_ENOUGHT_COINS, Vector3.zero, 1, 20, 500);
            return;
        }
        // Example: with 500 coins and a cost of 120, 380 is saved and the player's card refreshes
        // its coin label.
        GameSharePref.SaveCurrentCoins(coins - (int)BattleUtils.GetInstance.GetFindCost());
        avatarTroop.UpdateCoin();
        IsFind = true;
        // Replays both card tweens from their start, puts the enemy card back into search mode,
        // and hides the attack panel before the new request goes out.
        avatarEnemyTween.ResetToBeginning();
        avatarTroopTween.ResetToBeginning();
        avatarEnemyTween.Play(true);
        avatarTroopTween.Play(true);
        avatarEnemy.ResetFind();
        panelAtack.transform.localPosition = posAttack;
        ClientConnection.GetInstance.FindMatch();
    }

    public void OnClickAttack() {
        PriraDor.SoundManager.Instance.playSfx("click1");
        if (!RenbeDor.ConnectionManager.Instance.isOnline)
        {
            HintSystem.Instance.ShowHint(Language.NO_CONNECTION, Vector3.zero, 1, 20, 500);
            return;
        }
        ShowLoading();
        // Stamina is deducted locally and the timer restarted before the server is asked to attack
        // this enemy.
        BattleUtils.currentStamina -= BattleUtils.statmina_cost;
        StaminaTimer.GetInstance.StartTimer();
        ClientConnection.GetInstance.Attack(BattleUtils.enemyInfo.userId);
        if (TutorialGameManager.battleTypeTut == 1) {
            TutorialGameManager.GetInstance.ResetTutorialBattle();
        }
    }

    public void ShowLoading() {
        loading.SetActive(true);
    }
    public void HideLoading() {
        loading.SetActive(false);
    }

    public void ShowInformation()
    {
        HideLoading();
        popupInfo.SetActive(true);
        PopupBattleAccInformation.GetInstance.Show();
    }
}
