/*
 * Runs a resource mine placed on a MineClickHandler slot: a build delay, repeated gold or food
 * income, HP and upgrades. PutToMap or SuccessSpawnMine finishes building. Through GetYield, this
 * raises HP from the reduced OnEnable value to full and starts the income timer. Damage arrives
 * through UpdateHP, and when the bar callback sees HP at or below zero the mine frees its slot and
 * returns to the pool. OnDisable resets the slot's flags and stops every coroutine, including the
 * income timer.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class MineAI : Mine 
{
  [HideInInspector]
  public float hpMine;
  [HideInInspector]
  public float yieldCreateMine;
  public ProgressBarTimer progressBar;
  public ProgressHpBar progressHp;
  private MineClickHandler parentMine;
  private PopupBuyTroop popupBuyTroop;
  private tk2dSprite mineSprite;

  private void Awake()
  {
    this.mineSprite = this.GetComponent<tk2dSprite>();

    this.progressBar.Deactive();

    this.mineTransform = this.transform;
  }

  private void Start()
  {
    this.popupBuyTroop = PopupBuyTroop.GetInstance;
    // PutToMap looks this handler up again, because Start runs once per object while the mine is
    // reused from a pool.
    this.parentMine = this.transform.parent.GetComponent<MineClickHandler>();
  }

  private void OnEnable()
  {
    this.progressHp.Deactive();

    // A mine being built starts at a share of its age HP: 200 HP at 50 percent gives 100.
    // RoundToInt rounds a .5 to the even integer.
    this.hpMine = Mathf.RoundToInt((this.GetHPByAge() * Mine.PERCENT_BUILDING_HP) / 100.0f);
  }

  private void OnDisable()
  {
    // Returns the slot to its empty state and drops the reference, so the next PutToMap looks it
    // up again.
    if (this.parentMine != null)
    {
      this.parentMine.Show();
      this.parentMine.numberUpgrade = 0;
      this.parentMine.timeWait = false;
      this.parentMine.isUpgrade = false;
      this.parentMine = null;
    }

    this.progressBar.ResetProgressBar();

    // Ends the income timer and HideHpBar.
    StopAllCoroutines();
  }

  /// <summary>
  /// Same as PutToMap(false, false): the build delay is shown and income starts when it ends.
  /// </summary>
  public void PutToMap()
  {
    this.PutToMap(false, false);
  }

  public void PutToMap(bool now, bool isOnlineEnemy)
  {
    if (this.parentMine == null)
    {
      this.parentMine = this.transform.parent.GetComponent<MineClickHandler>();
    }

    // The mine starts at the current age's upgrade level.
    this.parentMine.numberUpgrade = GameManager.GetInstance.age;

    if (now)
    {
      this.parentMine.timeWait = false;
      this.parentMine.hasMine = true;

      // An online enemy's mine never calls GetYield, so it earns nothing and keeps its reduced
      // build HP until UpgradeMineByAge.
      if (!isOnlineEnemy)
      {
        this.GetYield();
      }

      this.progressBar.Deactive();
      this.parentMine.Hide();
      return;
    }

    // Otherwise the slot is hidden at once, and the same finishing steps run when the timeDelay
    // bar completes.
    this.parentMine.Hide();
    this.progressBar.Active();
    this.progressBar.Run(this.timeDelay, (callback) =>
    {
      this.parentMine.timeWait = false;
      this.parentMine.hasMine = true;

      if (!isOnlineEnemy)
      {
        this.GetYield();
      }

      callback.Stop();
      this.progressBar.Deactive();
    });
  }

  /// <summary>
  /// Finishes building at once and clears the bar, like PutToMap with now set.
  /// </summary>
  public void SuccessSpawnMine()
  {
    this.parentMine.timeWait = false;
    this.parentMine.hasMine = true;
    this.progressBar.ResetProgressBar();
    this.progressBar.Deactive();
    this.GetYield();
  }

  private void GetYield()
  {
    // ElementAt throws if numberUpgrade is past the last upgrade entry.
    this.yieldCreate = this.mineUpgrades
      .ElementAt(this.parentMine.numberUpgrade)
      .yieldCreate;

    this.hpMine = (this.GetHPByAge() + 
      GameItemManager.GetInstance.IncreaseHpAllMine(this.GetHPByAge()));

    // Item bonuses add to the base yield, so a base of 10 with a bonus of 2 pays 12 per tick.
    // Types other than Gold or Food leave yieldCreateMine as it was.
    if (this.type == MineType.Gold)
    {
      this.yieldCreateMine = this.yieldCreate + GameItemManager.GetInstance
        .IncreaseGoldProduct(this.yieldCreate);
    }
    else if (this.type == MineType.Food)
    {
      this.yieldCreateMine = this.yieldCreate + GameItemManager.GetInstance
        .IncreaseFoodProduct(this.yieldCreate);
    }

    this.StartCreateYield();
  }

  private void StartCreateYield()
  {
    // The callback reads yieldCreateMine on each tick, so later upgrades change the payout without
    // a restart.
    StartCoroutine(TimerUtils.TimerHandle(this.timeCreateYield, true, (timer) =>
    {
      if (this.type == MineType.Gold)
      {
        GameManager.GetInstance.UpdateCost(this.yieldCreateMine, 0f);

        StarManager.GetInstance.UpdateNumberGold(this.yieldCreateMine);
      }
      else if (this.type == MineType.Food)
      {
        GameManager.GetInstance.UpdateCost(0f, this.yieldCreateMine);

        StarManager.GetInstance.UpdateNumberFood(this.yieldCreateMine);
      }
    }));
  }

  public void UpdateHP(TroopAI personAI)
  {
    // HP may go below zero; the bar callback handles destruction.
    this.hpMine -= personAI.attack;

    this.UpdateHpBar();
  }

  /// <summary>
  /// After timeUpgrade on the bar, sets the yield from the given upgrade plus the item bonus, and
  /// sets the sprite. The sprite number is the slot's numberUpgrade plus one, so 1 gives
  /// food_mines2 or gold_mines2; numberUpgrade itself is not changed here.
  /// </summary>
  public void UpgradeMine(MineUpgrade mineUpgrade)
  {
    this.progressBar.Active();
    this.progressBar.Run(this.timeUpgrade, (callback) =>
    {
      this.yieldCreateMine = mineUpgrade.yieldCreate;

      if (this.type == MineType.Gold)
      {
        this.yieldCreateMine = this.yieldCreateMine + GameItemManager
          .GetInstance.IncreaseGoldProduct(mineUpgrade.yieldCreate);
      }
      else if (this.type == MineType.Food)
      {
        this.yieldCreateMine = this.yieldCreateMine + GameItemManager
          .GetInstance.IncreaseFoodProduct(mineUpgrade.yieldCreate);        
      }

      this.parentMine.isUpgrade = false;

      this.mineSprite.SetSprite(this.type == MineType.Food ?
        "food_mines" + (this.parentMine.numberUpgrade + 1)
        : "gold_mines" + (this.parentMine.numberUpgrade + 1));

      callback.Stop();

      this.progressBar.Deactive();
    });
  }

  public void UpgradeMineByAge()
  {
    // At MODERN_AGE nothing changes, not even HP.
    if (GameManager.GetInstance.age == Constants.MODERN_AGE)
    {
      return;
    }

    // A mine behind the current age jumps straight to that age's upgrade, sprite and yield.
    if (this.parentMine.numberUpgrade < GameManager.GetInstance.age)
    {
      this.parentMine.numberUpgrade = GameManager.GetInstance.age;
      this.yieldCreate = this.mineUpgrades
        .ElementAt(this.parentMine.numberUpgrade)
        .yieldCreate;

      this.mineSprite.SetSprite(this.type == MineType.Food ?
        "food_mines" + (this.parentMine.numberUpgrade + 1)
        : "gold_mines" + (this.parentMine.numberUpgrade + 1));

      if (this.type == MineType.Gold)
      {
        this.yieldCreateMine = this.yieldCreate + GameItemManager
          .GetInstance.IncreaseGoldProduct(this.yieldCreate);
      }
      else if (this.type == MineType.Food)
      {
        this.yieldCreateMine = this.yieldCreate + GameItemManager
          .GetInstance.IncreaseFoodProduct(this.yieldCreate);        
      }
    }

    // HP is refilled to full plus bonus even when no level change was needed.
    this.hpMine = (this.GetHPByAge() + 
      GameItemManager.GetInstance.IncreaseHpAllMine(this.GetHPByAge()));
  }

  public void UpdateHpBar()
  {
    this.progressHp.gameObject.SetActive(true);

    this.progressHp.RunOnUpdateHp(
      this.GetHPByAge(), this.hpMine, () =>
    {
      // Destruction runs from the bar callback: the slot is marked empty, the loss is counted and
      // the mine goes back to the pool.
      if (this.hpMine <= 0f)
      {
        this.parentMine.hasMine = false;
        this.parentMine.timeWait = false;

        StarManager.GetInstance.UpdateMineDestroy();

        this.StopAllCoroutines();

        PoolUtils.DeSpawn("ObsAndMines", this.transform, GameManager
          .GetInstance.obsMinesPool);
      }
    });

    // Unity cannot start a coroutine on an inactive object, so the timer restarts only while
    // active. Restarting by name hides the bar 1 s after the latest hit.
    if (this.gameObject.activeSelf)
    {
      StopCoroutine("HideHpBar");
      StartCoroutine("HideHpBar");
    }
  }

  private IEnumerator HideHpBar()
  {
    yield return new WaitForSeconds(1f);

    this.progressHp.gameObject.SetActive(false);
  }
}
