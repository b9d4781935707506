/*
 * Tracks one side's castle health and runs the end of a battle. Start loads the starting HP, and
 * UpdateHP lowers hpCastle while hp keeps the full value for the bar. When the bar's callback
 * fires, CheckEndGame runs once per match. It freezes all units, bullets, mines and the spawner,
 * then scrolls to the fallen castle. There it plays explosions and, five seconds later, shows the
 * lose or win popup and reports the result.
 */
using UnityEngine;
using System.Collections;

public enum CastleType
{
    Castle_Troop,
    Castle_Enemy
}

public class Castle : BaseGameObject
{
    public CastleType castleType;
    public ProgressHpBar progressHp;
    public Transform homeCastle;
    public Transform explosion;
    public PerlinShake shake;
    
    [HideInInspector]
    public string myTag;
    /// <summary>
    /// Explosions left in the current ExplosionCastle run; set back to 15 before each run.
    /// </summary>
    private int numberExplosion = 15;
    private Vector3 offset;
    [HideInInspector]
    public Transform castleTransform;
    /// <summary>
    /// Shared by every castle, so only the first CheckEndGame call in a match goes past the guard;
    /// Start clears it for the next match.
    /// </summary>
    public static bool endGame=false;

    public float hp
    {
        get;
        set;
    }

    public float hpCastle
    {
        get;
        set;
    }

    public int reason
    {
        get;
        set;
    }

    void Awake()
    {
        castleTransform = gameObject.transform;
        myTag = gameObject.tag;
    }

    void Start()
    {
        endGame = false;
        if (castleType == CastleType.Castle_Troop)
        {
            hp = GameManager.GetInstance.levelData.troopCastleHP;
            // The item bonus is computed from the base level HP and added on top of it.
            hp += GameItemManager.GetInstance.IncreaseHpCastle(hp);
        }
        else
        {
            hp = GameManager.GetInstance.levelData.enemyCastleHP;
        }

        // hp stays at the full value and hpCastle is the one that drops, so the bar receives both
        // the maximum and the remaining value.
        hpCastle = hp;
    }

    /// <summary>
    /// Update HP when attacked by warrior
    /// </summary>
    /// <param name="person">Person.</param>
    public void UpdateHP(TroopAI person)
    {
		// Damage is applied before the bar update; the bar decides when to invoke the callback,
		// which resets the game and then ends it.
		hpCastle -= person.attack;
        progressHp.RunOnUpdateHp(hp, hpCastle, () =>
        {
            GameManager.GetInstance.ResetGame();
			CheckEndGame();
        });
    }

    /// <summary>
    /// Check is has enemy die
    /// </summary>
    public void CheckEndGame()
    {
        if (endGame)
            return;

        endGame = true;
        // Offline play of level 2 marks the tutorial for update.
        if (!BattleFight.IsFightOnline && GameManager.GetInstance.currentLevel == 2)
        {
            GameSharePref.SetUpdateTutorial(true);
        }
        GameManager.GetInstance.isShowGameOver = true;

        SoundTrackManager.GetInstance.StopMusic();

        GameManager.GetInstance.ShowBlock();
        //stop troop
        GameObject[] lisTroop = GameObject.FindGameObjectsWithTag("PriraRio-Troops");
        // Every troop has its coroutines stopped and is set idle, so nothing keeps moving or
        // attacking during the ending; enemies get the same treatment below.
        foreach (GameObject t in lisTroop)
        {
            TroopAI troopAI = t.GetComponent<TroopAI>();
            troopAI.StopAllCoroutines();
            troopAI.Idle();
        }

        //stop enemy
        GameObject[] lisEnemy = GameObject.FindGameObjectsWithTag("PriraRio-Enemies");
        foreach (GameObject t in lisEnemy)
        {
            TroopAI enemyAI = t.GetComponent<TroopAI>();
            enemyAI.StopAllCoroutines();
            enemyAI.Idle();
        }

        //clear bullet
        GameObject[] bullets = GameObject.FindGameObjectsWithTag("PriraRio-Bullets");
        // Bullets in flight go back to the bullet pool rather than being destroyed.
        foreach (GameObject t in bullets)
        {
            PoolUtils.DeSpawn("Bullets", t.transform, GameManager.GetInstance.bulletPool);
        }

        //stop mine
        GameObject[] lisMines = GameObject.FindGameObjectsWithTag("PriraRio-Mines");
        if (lisMines != null)
        {
            foreach (GameObject mine in lisMines)
            {
                mine.GetComponent<MineAI>().StopAllCoroutines();
            }
        }

        //stop troop spawn enemy
        Spawner.GetInstance.StopAllCoroutines();

        // The tag picks the outcome: the troop castle falling is a loss and scrolls to the start
        // of the map; any other castle is a win and scrolls to the end.
        if (tag == "PriraRio-CastleTroop")
        {
            GameManager.GetInstance.mapHandler.ScrollToBeginCallback(() =>
            {
                // Explosions, shaking and the delayed popup start only after the scroll finishes;
                // fifteen blasts 0.2 seconds apart take about three seconds, ending before the
                // popup at five.
                StopAllCoroutines();
                numberExplosion = 15;
                StartCoroutine(ExplosionCastle());
                shake.PlayShakeSprite();
                Invoke("EndGameLose", 5f);
            });
        }
        else
        {
            GameManager.GetInstance.mapHandler.ScrollToEndCallback(() =>
            {
                StopAllCoroutines();
                numberExplosion = 15;
                StartCoroutine(ExplosionCastle());
                shake.PlayShakeSprite();
                Invoke("EndGameWin", 5f);
                int currentLevel = GameSharePref.GetCurrentLevel();
                int maxLevel = GameSharePref.GetMaxCurrentLevel();
                if (!BattleFight.IsFightOnline)
                {
                    // Offline, replaying a level below the highest saved one is stored as
                    // PASS_OLD_LEVEL; reaching or passing it is stored as PASS_LEVEL.
                    if (currentLevel < maxLevel)
                    {
                        GameSharePref.SaveMapState(MapState.PASS_OLD_LEVEL, false);
                    }
                    else
                    {
                        GameSharePref.SaveMapState(MapState.PASS_LEVEL, false);
                    }
                }             
            });

            // Task checks and level saving run right away, not inside the scroll callback.
            StarManager.GetInstance.CheckTaskFinish();

            SaveLevel();
        }

    }

    /// <summary>
    /// Invoked by name five seconds into the lose sequence; online fights report the loss with
    /// reason, offline play sends coin and gem use and level stats.
    /// </summary>
    private void EndGameLose()
    {
        GameManager.GetInstance.StopAllCoroutines();

        SoundTrackManager.GetInstance.PlaySoundLose();

        GameManager.GetInstance.uiRootPopup.SetActive(true);
        StopAllCoroutines();
        GameManager.GetInstance.popupLose.SetActive(true);
        PopupLose.GetInstance.Show();

        if (BattleFight.IsFightOnline)
        {
            BattleHistoryFight.Instance.FinishAttack(false, reason);            
        }
		else
		{
			Utils.SendUseGemAndCoinInGame();
			Utils.SendStatsLevelComplete(false);
		}
    }

    /// <summary>
    /// Same sequence as EndGameLose for the win path, with the win sound, popup and a true result.
    /// </summary>
    private void EndGameWin()
    {
        GameManager.GetInstance.StopAllCoroutines();

        SoundTrackManager.GetInstance.PlaySoundWin();

        GameManager.GetInstance.uiRootPopup.SetActive(true);
        StopAllCoroutines();
        GameManager.GetInstance.popupWin.SetActive(true);
        PopupFinish.GetInstance.Show();
        if (BattleFight.IsFightOnline)
        {
            BattleHistoryFight.Instance.FinishAttack(true, reason);
        }
		else
		{
			Utils.SendUseGemAndCoinInGame();
			Utils.SendStatsLevelComplete(true);
		}
    }

    public bool IsDie()
    {
        // Zero counts as dead, as does any negative value left by damage larger than the remaining
        // HP.
        return hpCastle <= 0;
    }

    private void SaveLevel()
    {
        // Offline only. OnCheckStar runs first so starFinish is current; the saved count is
        // starFinish plus one, capped at 3, so starFinish 1 saves 2 stars and starFinish 4 saves
        // 3.
        if (BattleFight.IsFightOnline)
            return;

        StarManager.GetInstance.OnCheckStar();
        if (GameSharePref.GetMapState() == MapState.PASS_OLD_LEVEL)
        {
            GameSharePref.SaveOldLevelStar(GameManager.GetInstance.currentLevel);
        }
        int star = StarManager.GetInstance.starFinish + 1;
        if (star > 3)
        {
            star = 3;
        }
        GameSharePref.SaveLevelStar(GameManager.GetInstance.currentLevel, star);
        TutorialGameManager.PassTutorial(GameManager.GetInstance.currentLevel);
    }


    IEnumerator ExplosionCastle()
    {
        // Spawns one pooled explosion under homeCastle every 0.2 seconds until the counter reaches
        // zero, placing each at a random local offset with x from -0.8 to 0.8 and y from -2 to
        // 0.6.
        while (numberExplosion > 0)
        {
            yield return new WaitForSeconds(0.2f);
            Transform explodeAnimation =PoolUtils.Spawn("Explosions", explosion, homeCastle.position, Quaternion.identity, homeCastle);
            int randomDirection = Random.Range(-1, 1);
            offset.x = Random.Range(-0.8f, 0.8f);
            offset.y = Random.Range(-2f, 0.6f);
            explodeAnimation.localPosition = offset;
            numberExplosion--;
            SoundTrackManager.GetInstance.PlayExplodeCastle();
        }
    }
}
