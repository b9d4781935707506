/*
 * Runs one HUD icon for a single troop, wall or tower type: it keeps a stock count, lets the
 * player drag a pooled copy onto the map and places it when the copy snaps onto a row that has a
 * spawner. Unity calls Awake, then OnEnable, then Start: Awake finds the child objects and builds
 * the overlay and purchase bar, OnEnable loads the stock through AddTroop, and Start computes the
 * grid bounds the drag code needs. The stock is refilled by timers that depend on the game mode:
 * progressBar for quick fight and for walls and towers, iconProgress for queued purchases in
 * normal mode, and AutoModeAddTroop in auto mode. OnMouseDown, OnMouseDrag and OnMouseUp share
 * troopSpawn, parentSpawn and merge as the state of one drag. The numberTroop count is mirrored in
 * TroopManager by troopAgeType.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class TroopIconHandler : MonoBehaviour
{
    const float TROOP_NUMBER_SCALE = 0.55f;
    const string OBJECTS_LAYER = "PriraRio-HUD";
    const int TIMER_ORDER = 10;
    const int NUMBER_TROOP_ORDER = 7;
    const string TAG_ENEMY_SPAWNER = "PriraRio-Spawner-Enemies";
    const float TIMER_DURATION = 0.1f;
    const string ICON_GOLD = "xu_item";
    const string ICON_MEAT = "meat_items";
    const string TAG_TROOP = "PriraRio-Troops";
    /// <summary>
    /// A dragged item snaps to a grid cell once its local position is within this distance of the
    /// cell: 75 for walls and towers, 72 for troops.
    /// </summary>
    const float LIMIT_POS_DRAG_ITEM_WALL_TOWER = 75f;
    const float LIMIT_POS_DRAG_ITEM = 72f;
    const string TAG_MINE_FOOD = "PriraRio-MineFood";
    const string TAG_MINE_GOLD = "PriraRio-MineGold";
    /// <summary>
    /// HideFocus moves the shared focus marker to this x and leaves its y unchanged.
    /// </summary>
    const float WRONG_POS = -1000f;

    /// <summary>
    /// The TroopAI this icon stands for. Its cost, timeDelay, type and troopAgeType drive every
    /// check here, and OnMouseDown spawns copies of its transform from the pool.
    /// </summary>
    public TroopAI troopAI;
    /// <summary>
    /// The pooled copy being dragged right now. It is null when no drag is in progress and is
    /// cleared by OnMouseUp and DeleteTroopSpawn.
    /// </summary>
    TroopAI troopSpawn;
    Vector3 screenPoint;
    Vector3 offset;
    TroopUpgrade troopUpgrade;
    /// <summary>
    /// True only while the dragged copy sits on a cell whose rounded row matches a spawner.
    /// OnMouseUp places the copy when this is true and despawns it otherwise.
    /// </summary>
    bool merge;
    GameObject parentSpawn;
    /// <summary>
    /// Spawner objects taken from GameManager. A cell counts as placeable only if its rounded y
    /// equals one of their rounded local y values.
    /// </summary>
    GameObject[] troops;
    GameObject[] enemies;
    /// <summary>
    /// Grid bounds computed in Start. The drag code compares the rounded local position of the copy
    /// against them.
    /// </summary>
    float min, max;
    float minX, maxX;
    Transform troopTransform;
    GameObject panelObj;
    public int levelUnlock;
    public int ageIconTroop;
    public int group;
    Camera cameraMain;
    tk2dSprite icon;
    tk2dTextMesh txtNumber;
    Transform trans;
    Transform timerSprite;
    GameManager gameManager;
    GameObject overlay;
    public ProgressBarTimer progressBar;
    public tk2dTextMesh numberTxt;
    ProgressBarTimer iconProgress;
    /// <summary>
    /// Static, so it is shared by every icon. It is set on any mouse down, even when no drag
    /// starts, and cleared on mouse up.
    /// </summary>
    public static bool isDragIcon = false;
    [HideInInspector]
    public int numberBuyTroop = 0;
    /// <summary>
    /// True while an iconProgress cycle is running, so UpdateTimeBuyTroop never starts a second Run
    /// on top of it.
    /// </summary>
    bool isBuy = false;
    Vector3 scale;
    Vector3 posBegin;
    /// <summary>
    /// Troops on hand and ready to drag. The count is kept in step with TroopManager, which is
    /// updated on every add and on every placement.
    /// </summary>
    public int numberTroop { get; set; }
    float timeWallTower;
    Vector3 posDistance;
    Vector3 posItem;
    Vector3 posMerge;
    Vector3 curPosition;
    /// <summary>
    /// A buffer reused by HasTroopMap so that no new vector is built for each troop it checks.
    /// </summary>
    Vector3 checkPos = new Vector3();

    GameObject[] troopInMaps;
    Vector3 posFocus;

    void Awake()
    {
        gameManager = GameManager.GetInstance;
        trans = transform;
        posBegin = trans.localPosition;
        panelObj = transform.FindChild("_panel").gameObject;
        icon = panelObj.transform.FindChild("_coin").GetComponent<tk2dSprite>();
        txtNumber = panelObj.transform.FindChild("_TxtNumber").GetComponent<tk2dTextMesh>();
        timerSprite = transform.FindChild("_Timer").transform;
        // Flips the timer sprite by negating its y scale and sets its z scale to zero.
        timerSprite.localScale = new Vector3(timerSprite.localScale.x, -timerSprite.localScale.y, 0);
        txtNumber.transform.localScale = new Vector3(TROOP_NUMBER_SCALE, TROOP_NUMBER_SCALE, TROOP_NUMBER_SCALE);
        progressBar.IsLoadTimer = true;

        // The dimmed overlay only exists in these modes; the code that toggles it runs only
        // for quick fight, walls and towers, or auto mode.
        if (gameManager.IsQuickFight() || IsWallOrTower() || gameManager.IsAutoMode())
        {
            // The overlay is a copy of the timer sprite with alpha 0.7, drawn on the HUD layer at
            // TIMER_ORDER and parented to the icon, so it dims the icon when shown.
            overlay = Instantiate(timerSprite.gameObject, transform.position, Quaternion.identity) as GameObject;
            Color color = overlay.GetComponent<tk2dClippedSprite>().color;
            overlay.GetComponent<tk2dClippedSprite>().color = new Color(color.r, color.g, color.b, 0.7f);
            Renderer overlayRenderer = overlay.GetComponent<Renderer>();
            overlayRenderer.sortingLayerName = OBJECTS_LAYER;
            overlayRenderer.sortingOrder = TIMER_ORDER;
            overlay.transform.parent = transform;
            overlay.SetActive(false);
        }

        // iconProgress exists only in normal mode and stays null otherwise. OnDisable checks it
        // for null, but SubTroop and UpdateTimeBuyTroop use it directly, so they only work in
        // normal mode.
        if (gameManager.IsNormalMode())
        {
            GameObject progressObj = Instantiate(GameManager.GetInstance.prefIconHandler, transform.position, Quaternion.identity) as GameObject;
            iconProgress = progressObj.GetComponent<ProgressBarTimer>();
            iconProgress.transform.parent = panelObj.transform;
            iconProgress.transform.localPosition = Vector3.zero;
            numberTxt.SortingOrder = NUMBER_TROOP_ORDER;
        }
    }

    public void OnEnable()
    {
        
        // Quick fight shows the cost panel on every icon, normal mode shows it only for walls and
        // towers, and auto mode hides the coin sprite. The progress rect is then hidden in every
        // mode.
        if (GameManager.GetInstance.IsQuickFight())
        {
            panelObj.SetActive(true);
            ShowInfoPanelObj();
        }
        else if (GameManager.GetInstance.IsAutoMode())
        {
            icon.gameObject.SetActive(false);
        }
        else if (GameManager.GetInstance.IsNormalMode())
        {
            icon.gameObject.SetActive(false);
            if (IsWallOrTower())
            {
                panelObj.SetActive(true);
                ShowInfoPanelObj();
            }
            progressBar.DeactiveRect();
        }
        progressBar.DeactiveRect();
        // Loads the stock last, after the panel has been set up for the mode.
        AddTroop();
    }

    public void OnDisable()
    {
        // Resets both bars and returns any half-dragged copy to the pool. StopAllCoroutines also
        // ends the timers started by StartUpdateTimer, StartUpdateTimerAutoMode and
        // ChangeInterface, so they must be started again after the icon is re-enabled.
        progressBar.ResetProgressBar();
        
        if (iconProgress != null) {
            iconProgress.ResetProgressBar();
        }
        
        DeleteTroopSpawn();
        StopAllCoroutines();
        // Clearing isBuy lets UpdateNumberBuyTroop start a new purchase cycle after re-enabling.
        isBuy = false;
    }

    void Start()
    {
        cameraMain = Camera.main;
        troopUpgrade = new TroopUpgrade();
        troops = GameManager.GetInstance.troopSpawns;
        enemies = GameObject.FindGameObjectsWithTag(TAG_ENEMY_SPAWNER);
        // Walls and towers use the bounds of the item matrix and troops use those of the map
        // matrix. For example, row y values of -2 through 2 give min -2 and max 2.
        if (IsWallOrTower())
        {
            min = MapUtils.GetMapItemTroopMatrix().Min(d => d.y);
            max = MapUtils.GetMapItemTroopMatrix().Max(d => d.y);
            minX = MapUtils.GetMapItemTroopMatrix().Min(d => d.x);
            maxX = MapUtils.GetMapItemTroopMatrix().Max(d => d.x);
        }
        else
        {
            min = MapUtils.GetMapMatrix().Min(d => d.y);
            max = MapUtils.GetMapMatrix().Max(d => d.y);
            maxX = MapUtils.GetMapMatrix().Max(d => d.x);
            minX = MapUtils.GetMapMatrix().Min(d => d.x);
        }
    }

    /// <summary>
    /// Refills only when the stock is empty: one progressBar cycle of troopAI.timeDelay adds one
    /// troop, hides the rect and stops the bar.
    /// </summary>
    public void QuickFightUpdateTimerTroop()
    {
        if (numberTroop > 0)
        {
            return;
        }
        progressBar.Run(troopAI.timeDelay, (action) =>
        {
            UpdateNumberTroop();
            progressBar.DeactiveRect();
            action.Stop();
        });
    }

    /// <summary>
    /// Whether the stock is zero or positive, the overlay is shown exactly when the mine holds less
    /// than the cost. Items with a food cost are checked against foodMine; gold is checked only
    /// when the food cost is zero. For example, a food cost of 50 with foodMine 30 shows the
    /// overlay. The guard covers only cases where Awake created the overlay.
    /// </summary>
    void QuickFightUpdateTimer()
    {
        if (gameManager.IsQuickFight() || IsWallOrTower())
        {
            if (troopAI.cost.food > 0) // mua quan
            {
                if (gameManager.foodMine >= troopAI.cost.food && numberTroop == 0)
                {
                    overlay.SetActive(false);
                }
                else if (gameManager.foodMine < troopAI.cost.food && numberTroop == 0)
                {
                    overlay.SetActive(true);
                }

                if (gameManager.foodMine >= troopAI.cost.food && numberTroop > 0)
                {
                    overlay.SetActive(false);
                }
                else if (gameManager.foodMine < troopAI.cost.food && numberTroop > 0)
                {
                    overlay.SetActive(true);
                }
            }
            else if (troopAI.cost.gold > 0) // mua phong thu ngoai thanh
            {
                if (gameManager.goldMine >= troopAI.cost.gold && numberTroop == 0)
                {
                    overlay.SetActive(false);
                }
                else if (gameManager.goldMine < troopAI.cost.gold && numberTroop == 0)
                {
                    overlay.SetActive(true);
                }

                if (gameManager.goldMine >= troopAI.cost.gold && numberTroop > 0)
                {
                    overlay.SetActive(false);
                }
                else if (gameManager.goldMine < troopAI.cost.gold && numberTroop > 0)
                {
                    overlay.SetActive(true);
                }
            }
        }
    }

    public void StartUpdateTimer()
    {
        // Runs both refresh methods on each TimerUtils tick of TIMER_DURATION. Each method does
        // nothing outside its own modes, so one timer serves every icon.
        StartCoroutine(TimerUtils.TimerHandle(TIMER_DURATION, true, (action) =>
        {
            QuickFightUpdateTimer();
            AutoModeUpdateTimer();
        }));
    }

    public void AutoModeAddTroop()
    {
        // Passing true makes the count text update even for walls and towers.
        UpdateNumberTroop(true);
    }

    void AutoModeUpdateTimer()
    {
        if (!gameManager.IsAutoMode())
        {
            return;
        }
        // In auto mode the progress rect is shown only while the stock is empty.
        if (numberTroop == 0)
        {
            progressBar.ActiveRect();
        }
        else
        {
            progressBar.DeactiveRect();
        }
    }

    void AutoModeTimer()
    {
        // The overlay is shown while the stock is empty. Awake creates it in auto mode, so it is
        // available here.
        if (numberTroop > 0)
        {
            overlay.SetActive(false);
        }
        else
        {
            overlay.SetActive(true);
        }
    }

    public void StartUpdateTimerAutoMode()
    {
        StartCoroutine(TimerUtils.TimerHandle(TIMER_DURATION, true, (action) =>
        {
            AutoModeTimer();
        }));
    }

    public void SubTroop()
    {
        SubTroop(false);
    }

    /// <summary>
    /// Removes one queued purchase, never going below zero, and refreshes the panel text. When the
    /// queue is empty it stops iconProgress and clears isBuy. Unless seedUp is set, it refunds the
    /// cost by passing positive amounts to UpdateCost, the opposite sign of the charge in
    /// OnMouseUp.
    /// </summary>
    public void SubTroop(bool seedUp)
    {
        if (numberBuyTroop > 0)
        {
            numberBuyTroop--;
        }
        // Update teext number
        PanelBuyTroop.GetInstance.UpdateNumberText();
        if (numberBuyTroop <= 0)
        {
            isBuy = false;
            iconProgress.StopAll();
            PanelBuyTroop.GetInstance.UpdateSubButton();
        }
        if (!seedUp)
        {
            GameManager.GetInstance.UpdateCost(troopAI.cost.gold, troopAI.cost.food);
        }
        TroopManager.GetInstance.SubTroopGroup(group);
    }

    /// <summary>
    /// Queues one purchase, mirrors it in TroopManager's group count and starts a purchase cycle if
    /// none is running.
    /// </summary>
    public void PlusTroop()
    {
        numberBuyTroop++;
        TroopManager.GetInstance.AddTroopGroup(group);
        UpdateTimeBuyTroop();
    }

    private void UpdateTimeBuyTroop()
    {
        // Both guards keep a second cycle from starting while one is running or while a tutorial
        // action is in progress.
        if (isBuy)
        {
            return;
        }
        if (TutorialGameManager.isAction)
        {
            return;
        }
        // Time to recharge troop, after counting then resule number = 0
        iconProgress.Run(troopAI.timeDelay, (callback) =>
        {
            UpdateNumberTroop();
            numberBuyTroop--;
            PanelBuyTroop.GetInstance.UpdateNumberText();
            TroopManager.GetInstance.SubTroopGroup(group);
            if (numberBuyTroop <= 0)
            {
                isBuy = false;
                PanelBuyTroop.GetInstance.UpdateSubButton();
                callback.Stop();
            }
        });
        isBuy = true;
    }

    public void UpdateNumberTroop()
    {
        UpdateNumberTroop(false);
    }

    /// <summary>
    /// The stock and TroopManager are updated at once. The icon pulses to 1.15 and back, and the
    /// count text is written only when the first 0.4 tween ends.
    /// </summary>
    public void UpdateNumberTroop(bool autoMode)
    {
        numberTroop ++;
        TroopManager.GetInstance.AddTroop(troopAI.troopAgeType);
        scale.x = 1.15f;
        scale.y = 1.15f;
        LeanTween.scale(gameObject, scale, 0.4f).setEase(LeanTweenType.easeSpring).setOnComplete(() =>
            {
                scale.x = 1;
                scale.y = 1;
                LeanTween.scale(gameObject, scale, 0.4f).setEase(LeanTweenType.easeSpring);
                // Outside auto mode the count text is not written for walls and towers, which show
                // their cost panel instead. AddTroop follows the same rule.
                if (!autoMode)
                {
                    if (!IsWallOrTower())
                    {
                        SetTextNumber();
                    }
                }
                else
                {
                    SetTextNumber();
                }
            });
    }

    /// <summary>
    /// Adds one stock per queued purchase but leaves numberBuyTroop unchanged. SubBuyTroopSeedUp is
    /// the member that empties the queue without a refund.
    /// </summary>
    public void UpdateNumberTroopSeedUp()
    {
        for (int i = 0; i < numberBuyTroop; i++)
        {
            UpdateNumberTroop();
        }
    }

    public void SubBuyTroopSeedUp()
    {
        // Each queued purchase leaves TroopManager's group count as well.
        while (numberBuyTroop > 0)
        {
            // Passing true skips the refund. The loop ends because SubTroop decrements the queue
            // while it is positive.
            SubTroop(true);
        }
    }

    public void UpdateNumberBuyTroop()
    {
        // Restores the queue from TroopManager's group count and restarts the cycle if it is not
        // already running.
        numberBuyTroop = TroopManager.GetInstance.GetNumberGroup(group);
        if (numberBuyTroop > 0)
        {
            UpdateTimeBuyTroop();
        }
    }

    void UpdateTimerWallAndTower()
    {
        if (!IsWallOrTower() || GameManager.GetInstance.IsAutoMode())
        {
            return;
        }

        // The reload time is timeDelay minus the reduction GameItemManager returns for it. For
        // example, timeDelay 10 with a reduction of 2 gives 8.
        timeWallTower = troopAI.timeDelay - GameItemManager.GetInstance.DecreaseTimeLoadingWallOrTower(troopAI.timeDelay);
        progressBar.Run(timeWallTower, (callback) =>
        {
            BuyTimerTroopTowerAndWall();
            callback.Stop();
        });
    }

    /// <summary>
    /// Called when a wall or tower reload finishes. It adds one to the stock, and in quick fight
    /// and normal mode it hides the rect again.
    /// </summary>
    public void BuyTimerTroopTowerAndWall()
    {
            progressBar.ResetProgressBar();
            UpdateNumberTroop();
            if (gameManager.IsQuickFight() || gameManager.IsNormalMode())
            {
                progressBar.DeactiveRect();
            }
    }

    void ShowInfoPanelObj()
    {
        icon.gameObject.SetActive(true);
        // Items with a gold cost show the gold sprite and the gold cost. All others show the meat
        // sprite at 0.6 scale and the food cost.
        if (troopAI.cost.gold > 0)
        {
            icon.SetSprite(ICON_GOLD);
            txtNumber.text = troopAI.cost.gold.ToString();
        }
        else
        {
            icon.SetSprite(ICON_MEAT);
            icon.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
            txtNumber.text = troopAI.cost.food.ToString();
        }
    }

    void OnMouseDown()
    {       
        // Set before the early returns, so OnMouseUp always has a flag to clear.
        isDragIcon = true;
        if (numberTroop <= 0)
        {
            return;
        }

        // Walls and towers must be affordable except in auto mode, while troops are checked for
        // cost only in quick fight. A drag needs stock in every mode.
        if (IsWallOrTower() && !IsEnoughtCost() && !GameManager.GetInstance.IsAutoMode())
        {
            return;
        }

        if (!IsWallOrTower() && !IsEnoughtCost() && GameManager.GetInstance.IsQuickFight()) {
            return;
        }

        Transform troopDrag = PoolUtils.Spawn("Troops", troopAI.transform, transform.position, transform.rotation);
        troopTransform = troopDrag;
        troopSpawn = troopDrag.GetComponent<TroopAI>();
        // Untagged on layer 0, the copy is missed by tag searches such as HasTroopMap until
        // OnMouseUp gives it the troop tag.
        troopSpawn.SetTagAndLayer("Untagged", 0);
        troopTransform.parent = GameManager.GetInstance.parentAnchor.transform;
        troopSpawn.navigate.SetActive(true);
        // A regular troop stays hidden until it snaps onto a spawner row. Walls and towers stay
        // visible, and the area where they can be placed is shown.
        if (!IsWallOrTower())
        {
            troopSpawn.SetVisible(false);
        }
        else
        {
            GameManager.GetInstance.ShowAreaPutTroop();
        }

        Utils.SortOrderToolkit2D(troopSpawn.GetComponent<tk2dSprite>(), 100);
        troopSpawn.navigate.SetActive(true);
        // Keeps the point where the copy was grabbed, so it does not jump to the cursor.
        offset = troopTransform.position - cameraMain.ScreenToWorldPoint(Input.mousePosition);
        if (IsWallOrTower())
        {
            // Started by name, so StopAllCoroutines in OnDisable also cancels it.
            StartCoroutine("ChangeInterface");
        }
    }

    IEnumerator ChangeInterface()
    {
        yield return new WaitForSeconds(0.01f);
        troopSpawn.ChangeInterfaceTroopWallAndTower(TAG_TROOP);
    }

    void OnMouseDrag()
    {
        GameManager.GetInstance.HideButtonGroup();
        // On every drag frame the button group is hidden and the focus marker follows the icon
        // before the copy snaps.
        DisplayFocus();
        if (IsWallOrTower())
        {
            DragWallAndTower();
        }
        else
        {
            DragTroop();
        }
    }

    /// <summary>
    /// For each item cell: a position outside the rounded bounds clears merge. A cell within 75
    /// snaps the copy onto it. A mine or a placed troop on that cell clears merge and ends the
    /// search. Otherwise the first spawner with the same rounded y sets merge and parentSpawn. The
    /// position is overwritten inside the loop, so later cells are measured from the last cell it
    /// snapped to.
    /// </summary>
    void DragWallAndTower()
	{
		if (numberTroop <= 0 || troopSpawn == null)
		{
			return;
        }
        // z is set to 0 so that the distance checks stay in the plane of the grid.
        Vector3 dragPos = cameraMain.ScreenToWorldPoint(Input.mousePosition) + offset;
        dragPos.z = 0;
        troopTransform.position = dragPos;
        foreach (Vector3 posItemTroop in MapUtils.GetMapItemTroopMatrix())
        {
            if (Mathf.RoundToInt(troopTransform.localPosition.y) < min || Mathf.RoundToInt(troopTransform.localPosition.y) > max || Mathf.RoundToInt(troopTransform.localPosition.x) < minX)
            {
                merge = false;
            }
            else
            {
                if (Mathf.RoundToInt(troopTransform.localPosition.x) > maxX)
                {
                    merge = false;
                }
            }
            posDistance.x = troopTransform.localPosition.x;
            posDistance.y = troopTransform.localPosition.y;
            posItem.x = posItemTroop.x;
            posItem.y = posItemTroop.y;
            float distance = Vector3.Distance(posDistance, posItem);
            // For example, with the copy at local (118, 40) and a cell at (120, 40), the distance
            // is 2, which is within 75, so the copy moves to the cell.
            if (distance <= LIMIT_POS_DRAG_ITEM_WALL_TOWER)
            {
                troopTransform.localPosition = posItemTroop;
                if (HasMineInMap(troopTransform.localPosition))
                {
                    merge = false;
                    break;
                }
                else {
                    if (HasTroopMap(troopTransform.localPosition))
                    {
                        merge = false;
                        break;
                    }
                }
                foreach (GameObject go in troops)
                {
                    if (Mathf.RoundToInt(troopTransform.localPosition.y) == Mathf.RoundToInt(go.transform.localPosition.y))
                    {
                        merge = true;
                        parentSpawn = go;
                        MiniMapManager.GetInstance.ShowNavigate(parentSpawn.name);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Works like DragWallAndTower but with radius 72 and no check for mines or occupied cells. On
    /// a match the copy moves to the x of the spawner's parent and the y of the spawner, and
    /// becomes visible.
    /// </summary>
    void DragTroop()
    {
        if (numberTroop <= 0 || troopSpawn == null)
        {
            return;
        }
        
        troopTransform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition) + offset;

        foreach (var posItemTroop in MapUtils.GetMapMatrix())
        {
            
            if (Mathf.RoundToInt(troopTransform.localPosition.y) < min || Mathf.RoundToInt(troopTransform.localPosition.y) > max || Mathf.RoundToInt(troopTransform.localPosition.x) < minX)
            {
                troopSpawn.SetVisible(false);
                merge = false;
            }
            posDistance.x = troopTransform.localPosition.x;
            posDistance.y = troopTransform.localPosition.y;
            posItem.x = posItemTroop.x;
            posItem.y = posItemTroop.y;

            float distance = Vector3.Distance(posDistance, posItem);

            if (distance <= LIMIT_POS_DRAG_ITEM)
            {
                troopTransform.localPosition = posItemTroop;
                // A non-matching spawner clears merge and a match sets it and breaks, so after
                // this loop merge shows whether any spawner shares the row.
                foreach (GameObject go in troops)
                {
                    if (Mathf.RoundToInt(troopTransform.localPosition.y) == Mathf.RoundToInt(go.transform.localPosition.y))
                    {
                        troopSpawn.SetVisible(true);
                        posMerge.x = go.transform.parent.localPosition.x;
                        posMerge.y = go.transform.localPosition.y;
                        troopTransform.localPosition = posMerge;
                        merge = true;
                        parentSpawn = go;
                        MiniMapManager.GetInstance.ShowNavigate(parentSpawn.name);
                        break;
                    } else
                    {
                        merge = false;
                    }
                }
            }
            
        }
        
    }

    void OnMouseUp()
    {
        Vector3 posMouseUp = Camera.main.ScreenToWorldPoint(Input.mousePosition) + offset;
        // In normal mode outside online fights, releasing a troop icon whose world y plus offset
        // is below -2.2 opens the buy panel for this icon.
        if (gameManager.IsNormalMode() && !IsWallOrTower() && posMouseUp.y < -2.2f && !BattleFight.IsFightOnline)
        {
            GameManager.GetInstance.HideButtonGroup();
            PanelBuyTroop.GetInstance.Show(this);
            TutorialGameManager.ActionButtonOnClick();
        }
        HideFocus();
        MiniMapManager.GetInstance.HideNavigate();
        if (IsWallOrTower())
        {
            GameManager.GetInstance.HideAreaPutTroop();
        }
        isDragIcon = false;
        // Nothing is placed without stock or an active dragged copy, but focus, navigation and the
        // drag flag are already cleared by this point.
        if (numberTroop <= 0 || troopSpawn == null || !troopSpawn.gameObject.activeSelf)
        {
            return;
        }

        if (merge)
        {
            TutorialGameManager.ActionComplete();
            SoundTrackManager.GetInstance.PlaySound(SoundTrackManager.GetInstance.troopAppear, trans);
            // Placement moves the copy under the spawner, gives it the troop tag and layer, uses
            // one stock in both the icon and TroopManager, and reports the drop.
            troopTransform.parent = parentSpawn.transform;
            GameManager.GetInstance.ShowAppear(troopTransform.position);
            SoundTrackManager.GetInstance.PlaySoundSpawn(troopSpawn.soundType);
            troopSpawn.SetTagAndLayer(TAG_TROOP, Layers.NUMBER_LAYER_TROOPS);
            troopSpawn.PutToMap();
            numberTroop--;
            TroopManager.GetInstance.SubTroop(troopAI.troopAgeType);
            merge = false;
            troopSpawn.navigate.SetActive(false);

            // These calls must run before troopSpawn is cleared, because PutHistory reads the
            // field.
            SendDragTroop(troopSpawn.prefix, troopSpawn.gameObject);
            PutHistory(troopSpawn.prefix);

            if (IsWallOrTower())
            {
                // Walls and towers are charged here and then start their reload. The cast applies
                // to z before the multiply, so z 3 gives sort order 16, one above a troop placed
                // on the same row.
                GameManager.GetInstance.UpdateCost(-troopSpawn.cost.gold, -troopSpawn.cost.food);
                UpdateTimerWallAndTower();
                isDragIcon = false;
                Utils.SortOrderToolkit2D(troopSpawn.GetComponent<tk2dSprite>(), (int)parentSpawn.transform.localPosition.z * 5 + 1);
                MiniMapManager.GetInstance.HideNavigate();
                troopSpawn = null; parentSpawn = null;
                if (GameManager.GetInstance.IsAutoMode())
                {
                    SetTextNumber();
                }
                return;
            }
            else {
                // Quick fight troops are charged on placement, and their refill timer starts once
                // the stock reaches zero.
                if (GameManager.GetInstance.IsQuickFight())
                {
                    GameManager.GetInstance.UpdateCost(-troopSpawn.cost.gold, -troopSpawn.cost.food);
                    QuickFightUpdateTimerTroop();
                }
            }
            SetTextNumber();
            Utils.SortOrderToolkit2D(troopSpawn.GetComponent<tk2dSprite>(), (int)parentSpawn.transform.localPosition.z * 5);
        }
       
        else
        {
            // A release away from any spawner row returns the copy to the pool and uses no stock.
            PoolUtils.DeSpawn("Troops", troopTransform, GameManager.GetInstance.troopPool);       
        }
        troopSpawn = null; parentSpawn = null;
    }

    /// <summary>
    /// Used on disable. The copy goes back to the pool only if it is still active, and the drag
    /// state is cleared either way.
    /// </summary>
    void DeleteTroopSpawn()
    {
        if (troopSpawn != null && troopSpawn.gameObject.activeSelf)
        {
            PoolUtils.DeSpawn("Troops", troopSpawn.transform, GameManager.GetInstance.troopPool);
        }
        troopSpawn = null;
        merge = false;
    }

    public void AddTroop()
    {
        // TroopManager's count replaces the stock only when it is positive. A one-time bonus for
        // each troop name is then added, and ConfigGame records it so it is not added again. For
        // example, a stored count of 4 and a first bonus of 2 give 6, and the next enable reads 6
        // with no bonus.
        int numberGroup = TroopManager.GetInstance.GetNumberTroop(troopAI.troopAgeType);
        if (numberGroup > 0)
        {
            numberTroop = numberGroup;
        }
        int numberTroopCountByName = GameManager.GetInstance.GetNumberCountTroopByNameTroop(troopAI.name);
        if (numberTroopCountByName > 0 && !ConfigGame.GetInstance.HasInitTroop(troopAI.name))
        {
            numberTroop += numberTroopCountByName;
            // Only the bonus is added to TroopManager, which already holds the stock.
            TroopManager.GetInstance.AddTroopByNumber(troopAI.troopAgeType, numberTroopCountByName);
            ConfigGame.GetInstance.AddInitTroop(troopAI.name);
        }
        if (!IsWallOrTower() || (IsWallOrTower() && GameManager.GetInstance.IsAutoMode()))
        {
            SetTextNumber();
        }
    }

    /// <summary>
    /// Quick fight never shows a stock number.
    /// </summary>
    void SetTextNumber()
    {
        if (GameManager.GetInstance.IsQuickFight())
        {
            return;
        }
        numberTxt.text = numberTroop.ToString();
    }

    public bool IsEnoughtCost()
    {
        // Gold and food must both be covered.
        if (troopAI.cost.gold <= GameManager.GetInstance.goldMine && troopAI.cost.food <= GameManager.GetInstance.foodMine)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Uses exact equality of local positions, so only a mine sitting exactly on the snapped cell
    /// counts.
    /// </summary>
    public bool HasMineInMap(Vector3 pos)
    {
        GameObject[] gaMineFoods = GameObject.FindGameObjectsWithTag(TAG_MINE_FOOD);
        foreach (GameObject gaMineFood in gaMineFoods)
        {
            if (gaMineFood.transform.localPosition == pos)
            {
                return true;
            }
        }

        GameObject[] gaMines = GameObject.FindGameObjectsWithTag(TAG_MINE_GOLD);
        foreach (GameObject gaMineGold in gaMines)
        {
            if (gaMineGold.transform.localPosition == pos)
            {
                return true;
            }
        }
        return false;
    }
    public bool HasTroopMap(Vector3 pos)
    {
        troopInMaps = GameObject.FindGameObjectsWithTag(TAG_TROOP);
        foreach (GameObject go in troopInMaps)
        {
            if (go.transform == null || go.transform.parent == null)
            {
                continue;
            }
            // Tagged units with a TroopAI are skipped unless their attribute is Slient. Tagged
            // objects without a TroopAI are still checked.
            if (go.GetComponent<TroopAI>() && go.GetComponent<TroopAI>().troopAttribute != TroopAttribute.Slient)
            {
                continue;
            }

            // Builds the cell of the unit from rounded parts: its own x plus its grandparent's x,
            // and its parent's y. For example, 12.4 and 108 give x 120, and 39.6 gives y 40, so
            // the cell is (120, 40, 0). This expects a grandparent.
            Transform tf = go.transform.parent;
            checkPos.x = Mathf.Round(go.transform.localPosition.x) + Mathf.Round(tf.parent.localPosition.x);
            checkPos.y = Mathf.Round(tf.localPosition.y);

            checkPos.z = 0;

            if (checkPos == pos)
            {
                return true;
            }
        }
        return false;
    }

    public bool IsWallOrTower()
    {
        return (troopAI.type == TroopType.Tower || troopAI.type == TroopType.Wall);
    }

    void DisplayFocus()
    {
        // Only x and y are copied, so the focus marker keeps its own z.
        posFocus.x = trans.position.x;
        posFocus.y = trans.position.y;
        GameManager.GetInstance.focus.position = posFocus;
    }

    void HideFocus()
    {
        posFocus.x = WRONG_POS;
        GameManager.GetInstance.focus.position = posFocus;
    }

    public void SendDragTroop(string name, GameObject parentSpawn)
    {
        // The parameter shadows the parentSpawn field. OnMouseUp passes the dragged copy, whose
        // row and column are sent with the troop prefix.
        int[] arrFromPos = Utils.GetRowAndColSpawnByName(parentSpawn);
        ClientConnection.GetInstance.SendDragTroop(name, arrFromPos[0], arrFromPos[1]);
    }

    void PutHistory(string name)
    {
        // History is recorded only in online fights, with the troop name, row, column and current
        // game timer.
        if (BattleFight.IsFightOnline)
        {
            int[] arrFromPos = Utils.GetRowAndColSpawnByName(troopSpawn.gameObject);
            BattleHistoryFight.Instance.PutHistoryTroop(new BattleHistoryData.HistoryTroop()
            {
                troopName = name,
                row = arrFromPos[0],
                column = arrFromPos[1],
                time = GameManager.GetInstance.gameTimer
            }, false);
        }
    }
}
