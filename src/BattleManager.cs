/*
 * Runs the battle setup screen, where the player places troops on a grid of cells grouped into
 * ages 0 to 3. Start resets the replay flags, creates the per-age marker lists and reads the grid.
 * It then calls Init when the fight is online; otherwise it only starts a stamina wait and a
 * battle login. Init pairs each grid cell with its saved element, places any saved troops and
 * builds the troop icon bar for age 0. Every troop placement, removal or cell purchase writes into
 * the element list shared with battleDataMain and saves the whole battle data through BattleUtils.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class BattleManager : MonoBehaviour
{
    /// <summary>
    /// Per-troop stock counts and recruit costs, copied from battleDataMain.troop_data in Init.
    /// NextAge and GetCostTroop look entries up by troop prefix.
    /// </summary>
    public List<BattleData.TroopData> troopNumberDataList = new List<BattleData.TroopData>();
    /// <summary>
    /// Holds the same element objects as battleDataMain.elements, because ToList copies references.
    /// Setting a name here therefore changes the data that SaveChange writes.
    /// </summary>
    public List<BattleData.Element> elementDataList = new List<BattleData.Element>();
    /// <summary>
    /// Hidden drop markers keyed by age. Start creates the four lists (keys 0 to 3) before Init
    /// runs, because PutElementCheck adds to them without creating missing keys.
    /// </summary>
    public Dictionary<int, List<ElementCheck>> elementCheckList = new Dictionary<int, List<ElementCheck>>();
    /// <summary>
    /// Grid cells grouped by cell age. Each list is a snapshot taken with Where/ToList, so it must
    /// be rebuilt through UpdatePosDict whenever a cell's age changes.
    /// </summary>
    public Dictionary<int, List<BattlePos>> posDict = new Dictionary<int, List<BattlePos>>();

    public Transform matrix;
    public ElementCheck rectangle;
    public GameObject rectangleLock;
    public Transform mainPanel;
    /// <summary>
    /// Element name that marks a cell as locked. Such a cell gets a purchasable lock object instead
    /// of a drop marker.
    /// </summary>
    public const string MAP_LOCK = "lock";
    public tk2dButton btnNext;
    public tk2dButton btnAuto;
    public tk2dButton btnBuyBaseHP;
    public tk2dButton btnFight;
    public tk2dButton btnHistory;
    public tk2dButton btnAvatar;
    public tk2dButton btnBuyStamina;
    public tk2dButton btnBuyTimerAge;
    public GameObject lockAvatar;
    public tk2dButton btnBack;
    public tk2dButton btnShop;
	public Transform pointMaxCoin;
	
    /// <summary>
    /// Cached by GetInstance. Unity's overloaded null check treats a destroyed object as null, so
    /// after a scene reload the getter searches the scene again.
    /// </summary>
    static BattleManager instance;

    /// <summary>
    /// Scratch vector reused by CheckCanDropTroop to hold each troop's rounded position.
    /// </summary>
    Vector3 checkPos;

    public GameObject panelHistory;
    public tk2dTextMesh txtNumberHistory;

    public Rectangle rectAge;

    public static BattleManager GetInstance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<BattleManager>();
            }
            return instance;
        }
    }

    /// <summary>
    /// Every grid cell from MapUtils.GetMapBattleMatrix. Init overwrites each paired cell's age,
    /// and FillRandomTroop reshuffles the list's order.
    /// </summary>
    public List<BattlePos> posList { get; set; }
    /// <summary>
    /// Age whose troops the icon bar shows. OnClickNextAge cycles it 0, 1, 2, 3, 0.
    /// </summary>
    public int age { get; set; }
    public BattleData battleDataMain { get; set; }

	/// <summary>
	/// One Rectangle per grid cell that has element data, added in posList order during Init.
	/// AddButtonUpgradePlace compares each entry with the one after it.
	/// </summary>
	public List<Rectangle> rectList {get;set;}

    public BattleUpgradePlace buttonUpgradePlace;
	
	public GameObject uiRoot;
	public GameObject popupInformation;
	public GameObject shop;
	public GameObject block;
	public GameObject popupDetail;
	
	public Transform panelItem;
	public Transform panelRemove;
	
	/// <summary>
	/// Starting positions of the item and remove panels, captured in Start. ShowTrash swaps them
	/// and HideTrash puts them back.
	/// </summary>
	Vector3 posItem;
	Vector3 posRemove;
    /// <summary>
    /// rectList must exist before Start or Init adds to it. The loading overlay shown here stays up
    /// until Init calls HideLoading.
    /// </summary>
    void Awake()
    {
		rectList = new List<Rectangle>();
		ShowLoading();
    }
    void Start()
    {
        BattleHistoryFight.IsReplay = false;
		BattleHistoryFight.IsRevenge = false;
        BattleFight.IsPlayHistory = false;
        // These four lists must exist before Init, since PutElementCheck and ChangeElementCheck
        // only fetch them.
        elementCheckList.Add(0,new List<ElementCheck>());
        elementCheckList.Add(1, new List<ElementCheck>());
        elementCheckList.Add(2, new List<ElementCheck>());
        elementCheckList.Add(3, new List<ElementCheck>());
		
		posItem = panelItem.position;
		posRemove = panelRemove.position;
        UIUtils.RegisterButtonListener(btnNext, OnClickNextAge);
        UIUtils.RegisterButtonListener(btnAuto, OnClickAuto);
        UIUtils.RegisterButtonListener(btnBuyBaseHP, OnClickBuyBaseHP);
        UIUtils.RegisterButtonListener(btnFight, OnClickFight);
        UIUtils.RegisterButtonListener(btnHistory, OnClickHistory);
        UIUtils.RegisterButtonListener(btnAvatar, OnClickShowInfo);
        UIUtils.RegisterButtonListener(btnBuyStamina, OnClickBuyStamina);
        UIUtils.RegisterButtonListener(btnBuyTimerAge, OnClickBuyTimerAge);
        UIUtils.RegisterButtonListener(btnBack, OnClickBack);
        UIUtils.RegisterButtonListener(btnShop, OnClickShop);
		
        // posList is read by Init, so it is set before Init can be called below.
        posList = MapUtils.GetMapBattleMatrix();

        // When the fight is not flagged online, Init is not called here; only the stamina wait and
        // the battle login request are started.
        if (!BattleFight.IsFightOnline)
        {
            StaminaTimer.GetInstance.AwaitNetwork();
            ClientConnection.GetInstance.LoginBattle();
        }
        else
        {
            Init();
        }
    }

    /// <summary>
    /// Replaces the age's snapshot with the cells whose age currently equals it. Assigning by index
    /// works whether or not the key already exists.
    /// </summary>
    public void UpdatePosDict(int age)
    {
        posDict[age] = posList.Where(d => d.age == age).ToList();
    }

    /// <summary>
    /// Called by name through Invoke from Init. battleTypeTut picks the tutorial step, and any
    /// value other than 0, 1 or 2 does nothing.
    /// </summary>
    void ShowTutorial()
    {
        if (TutorialGameManager.battleTypeTut == 0)
        {
            TutorialGameManager.GetInstance.ShowBeginTutorialBattle();
        }
        else if (TutorialGameManager.battleTypeTut == 1)
        {
            TutorialGameManager.GetInstance.DragTroopToBattleMapStoneAge();
        }
        else if (TutorialGameManager.battleTypeTut == 2)
        {
            TutorialGameManager.GetInstance.ShowEndTutorialLevelBattle();
        }
    }
    public void Init()
    {
        // Ends the network wait that Start began before the login.
        StaminaTimer.GetInstance.DestroyAwait();
        battleDataMain = BattleUtils.GetInstance.GetBattleData();
        StaminaTimer.stamina = battleDataMain.stamina;

        // Old-format element data is converted before being copied into elementDataList.
        Utils.UpdateBattleJsonOldVersion(battleDataMain.elements);
        elementDataList = battleDataMain.elements.ToList();

        foreach (var i in posList)
        {
            var item = i;
            // Cells without a matching element are skipped entirely, so they get no Rectangle,
            // marker or troop. SingleOrDefault throws if two elements share one row and column.
            var cellData = elementDataList.SingleOrDefault(d => d.row == item.row && d.column == item.col); if (cellData == null) continue;

            var rect = Instantiate(rectAge, item.pos, Quaternion.identity) as Rectangle;
            rect.UpdateNumber(cellData.age);
            rect.element = cellData;
            rect.battlePos = item;
			rectList.Add(rect);
            // The text gets sort order -zIndex - 1, one step below the sprites on the same cell,
            // which use -zIndex.
            Utils.SortOrderTextToolkit2D(rect.GetComponent<tk2dTextMesh>(), -item.zIndex - 1);
            item.element = cellData;
            // Element ages are one-based and cell ages are zero-based. For example, element age 2
            // puts the cell in age group 1. GetCostUnLockElementByAge adds the one back.
            item.age = cellData.age - 1;

            if (cellData.name == MAP_LOCK)
            {
                // The lock object is named row_col, e.g. "3_5", the same scheme used for markers,
                // and is parented to the matrix.
                GameObject lockObject = Instantiate(rectangleLock, item.pos, Quaternion.identity) as GameObject;
                lockObject.name = item.row + "_" + item.col;
                lockObject.transform.parent = matrix;
                BattleElementBuy battle = lockObject.GetComponent<BattleElementBuy>();
                item.IsLock = true;
                battle.element = cellData;
                battle.battlePos = item;
                Utils.SortOrderToolkit2D(battle.GetComponent<tk2dSprite>(), -item.zIndex);
			}
            else
            {
                // An unlocked cell gets a hidden drop marker, registered under its cell age by
                // PutElementCheck.
                ElementCheck elementCheck = Instantiate(rectangle, item.pos, Quaternion.identity) as ElementCheck;
                elementCheck.name = item.row + "_" + item.col;
                elementCheck.transform.parent = matrix;
                elementCheck.battlePos = item;
                item.IsLock = false;
                PutElementCheck(item, elementCheck);

                // A non-empty name is looked up as a troop, and names BattleConfig does not know
                // leave the cell empty. AddTroopAuto lowers that item's stock by one and saves the
                // element again.
                if (cellData.name != string.Empty)
                {
                    var battleItem = BattleConfig.GetInstance.GetBattleItemTroopByName(cellData.name);

                    if (battleItem != null)
                    {
                        item.element = cellData;
                        AddTroopAuto(battleItem, item);
                    }
                }
            }
        }
		

        if (battleDataMain != null)
            troopNumberDataList = battleDataMain.troop_data.ToList();

        BattleFight.GetInstance.Init();
        BattlePanelUI.GetInstance.Init();

        // Start Clock
        StaminaTimer.GetInstance.StartTimer();
        HideLoading();

        // Init status
        NextAge(0);
        if (battleDataMain.pass_tutorial == 0)
        {
			PriraDor.UIUtils.LoadPrefab("_Tutorial", true);
            // The tutorial prefab is loaded first, and the step is shown one second later.
            Invoke("ShowTutorial", 1);
        }
        // An empty history count hides the notification panel; otherwise the panel shows the
        // count.
        if (string.IsNullOrEmpty(BattleUtils.numberHistory))
            panelHistory.SetActive(false);
        else
        {
            txtNumberHistory.text = BattleUtils.numberHistory;
        }
        UnityEngine.Debug.Log(BattleUtils.GetInstance.GetBattleJson());
        UnityEngine.Debug.Log(battleDataMain.pass_tutorial);
        BattleUtils.statmina_cost = battleDataMain.stamina.attack_cost;
        // The upgrade buttons depend only on rectList, so they can be built before posDict is
        // filled below.
        AddButtonUpgradePlace();
        // Dictionary.Add throws on an existing key, so these four entries assume Init runs once.
        // Later refreshes go through UpdatePosDict, which assigns by index.
        posDict.Add(0, posList.Where(d => d.age == 0).ToList());
        posDict.Add(1, posList.Where(d => d.age == 1).ToList());
        posDict.Add(2, posList.Where(d => d.age == 2).ToList());
        posDict.Add(3, posList.Where(d => d.age == 3).ToList());
    }


    /// <summary>
    /// Checks run in order: connection, then stamina, then coins outside the tutorial. The first
    /// failure shows a hint and stops. For example, stamina 3 against an attack cost of 5 gives -2
    /// and stops. On success the battle is saved, find_cost is deducted outside the tutorial, and
    /// BoardScene loads.
    /// </summary>
    void OnClickFight(tk2dButton source)
    {
		PriraDor.SoundManager.Instance.playSfx("click1");
		if(!RenbeDor.ConnectionManager.Instance.isOnline)
		{
			HintSystem.Instance.ShowHint(Language.NO_CONNECTION,Vector3.zero,1f,50,500);
			return;
		}
        if (BattleUtils.currentStamina - battleDataMain.stamina.attack_cost < 0)
        {
            HintSystem.Instance.ShowHint("Not enough stamina!", Vector3.zero, 1.0f, 50, 500);
            return;
        }

        if (!TutorialGameManager.isRun)
        {
            if (GameSharePref.GetCurrentCoins() < battleDataMain.find_cost)
            {
                HintSystem.Instance.ShowHint("You need [r] coins to find a match".Replace("[r]", battleDataMain.find_cost.ToString()), Vector3.zero, 1.0f, 50, 500);
                return;
            }
        }

        ClientConnection.GetInstance.SaveBattle();
        if (!TutorialGameManager.isRun)
        {
            // find_cost is cast to int before it is subtracted from the stored coin count.
            GameSharePref.SaveCurrentCoins(GameSharePref.GetCurrentCoins() - (int)battleDataMain.find_cost);
        }
		
        Application.LoadLevel("BoardScene");
    }
		
    /// <summary>
    /// The popup receives text whose [d] placeholder is filled inside PopupBattleDetail, together
    /// with the base HP data.
    /// </summary>
    void OnClickBuyBaseHP(tk2dButton source)
    {
		PriraDor.SoundManager.Instance.playSfx("click1");
		if(!RenbeDor.ConnectionManager.Instance.isOnline)
		{
			HintSystem.Instance.ShowHint(Language.NO_CONNECTION,Vector3.zero,1f,50,500);
			return;
		}
		ShowPopupDetail();
        PopupBattleDetail.GetInstance.Show("Buy HP of castle (+[d] HP)", BuyType.BUY_BASE_HP, battleDataMain.base_hp);
    }

    void OnClickAuto(tk2dButton source)
    {
		PriraDor.SoundManager.Instance.playSfx("click1");
		// The buy-troop buttons are hidden before the grid is refilled.
		ButtonBuyTroopManager.GetInstance.Hide();
        FillRandomTroop();
    }
    void OnClickNextAge(tk2dButton source)
    {
		PriraDor.SoundManager.Instance.playSfx("click1");
		// Wraps from 3 back to 0, so repeated clicks cycle through all four ages.
		age += 1;
        if (age > 3)
        {
            age = 0;
        }
		ButtonBuyTroopManager.GetInstance.Hide();
        NextAge(age);
    }
    void OnClickHistory(tk2dButton source)
    {
		PriraDor.SoundManager.Instance.playSfx("click1");
		if(!RenbeDor.ConnectionManager.Instance.isOnline)
		{
			HintSystem.Instance.ShowHint(Language.NO_CONNECTION,Vector3.zero,1f,50,500);
			return;
		}
		panelHistory.SetActive(false);
        // Clearing the count keeps the history panel hidden until the value is set again.
        BattleUtils.numberHistory = string.Empty;
        Application.LoadLevel("HistoryScene");
    }
    void OnClickShowInfo(tk2dButton source)
    {
		PriraDor.SoundManager.Instance.playSfx("click1");
		if(!RenbeDor.ConnectionManager.Instance.isOnline)
		{
			HintSystem.Instance.ShowHint(Language.NO_CONNECTION,Vector3.zero,1f,50,500);
			return;
		}
		ShowLoading();
		// The loading overlay is left up after the request is sent. ShowAccountInformation is the
		// public method that hides it again.
		RenbeDor.ConnectionManager.Instance.Send(new CSEAccountInforReq(BattleUtils.userInfo.userId));
    }
	public void ShowAccountInformation()
	{
		HideLoading();
		uiRoot.SetActive(true);
		popupInformation.SetActive(true);
		GetInstance.ShowBlock();
        PopupBattleAccInformation.GetInstance.Show();
	}
    void OnClickBuyStamina(tk2dButton source)
    {
		if(!RenbeDor.ConnectionManager.Instance.isOnline)
		{
			HintSystem.Instance.ShowHint(Language.NO_CONNECTION,Vector3.zero,1f,50,500);
			return;
		}
		PriraDor.SoundManager.Instance.playSfx("click1");
		
		// The purchase popup opens only while current stamina is below max_stamina.
		if(BattleUtils.currentStamina >= battleDataMain.stamina.max_stamina)
		{
			HintSystem.Instance.ShowHint("Stamina is full", Vector3.zero, 1.0f, 50, 500);
			return;
		}
		ShowPopupDetail();
			PopupBattleDetail.GetInstance.Show("Fill your stamina (max = [d])", BuyType.BUY_STAMINA, battleDataMain.stamina);
    }
    void OnClickBuyTimerAge(tk2dButton source)
    {
		PriraDor.SoundManager.Instance.playSfx("click1");
		if(!RenbeDor.ConnectionManager.Instance.isOnline)
		{
			HintSystem.Instance.ShowHint(Language.NO_CONNECTION,Vector3.zero,1f,50,500);
			return;
		}
		ShowPopupDetail();
		// No data object is passed for the age-timer purchase.
		PopupBattleDetail.GetInstance.Show("Decrease age time by [r] seconds", BuyType.BUY_AGE_TIMER,null);
    }
    public void OnClickBack(tk2dButton source)
    {
        // Saves the data locally and to the server before leaving. Update does the same on Escape.
        BattleUtils.GetInstance.SaveChange(battleDataMain);
        ClientConnection.GetInstance.SaveBattle();
        Application.LoadLevel("HomeScene");
    }
	void OnClickShop(tk2dButton source)
	{
		ShowBlock();
		uiRoot.SetActive(true);
		shop.SetActive(true);
	}
	public void HideShop()
	{
		HideBlock();
		shop.SetActive(false);
		uiRoot.SetActive(false);
	}
    public void NextAge(int age)
    {
        // Destroy takes effect at the end of the frame, so the old icons still exist while the new
        // ones are created below.
        foreach (Transform child in mainPanel)
        {
            Destroy(child.gameObject);
        }

        List<BattleItemTroop> troopList = GetAllTroopByAge(age);

        for (int i = 0; i < troopList.Count; i++)
        {
            GameObject go = Instantiate(troopList[i].gameObject, Vector3.zero, Quaternion.identity) as GameObject;
            go.name += "_icon";
            go.transform.parent = mainPanel;
            // Icons are spaced 0.75 units apart from the panel's origin. For example, the third
            // icon (i = 2) sits at x = 1.5.
            go.transform.localPosition = new Vector3(0.75f*i, 0f, 0f);
            var battle = go.GetComponent<BattleItemTroop>();
            // Each troop icon needs a count entry with a matching name. Without one, troopData is null
            // and Init throws.
            var troopData = troopNumberDataList.SingleOrDefault(d => d.name == battle.troopAI.prefix);
            // IsLock comes from GetAllTroopByAge, which marks troops above the player's level, or
            // beyond the first of a group, as locked.
            battle.Init(troopData.count, troopList[i].IsLock);
        }
        // The age timer is recalculated and the tutorial notified each time the bar changes age.
        BattleNextAge.GetInstance.CalculateTimerAge(age);
        TutorialGameManager.ActionButtonOnClick();
    }
    public void FillRandomTroop()
    {
		// Ordering by fresh Guid values shuffles posList.
		posList = posList.OrderBy(d => System.Guid.NewGuid()).ToList();
        var arrayTroopMap = FindObjectsOfType<BattleTroopDrag>().Where(d => d.ageIconTroop == age).ToArray();
        // Init fills posDict for ages 0 to 3, so this finds the current age's cells. Shuffling
        // them varies which cells fill first when stock runs short.
        var posListByAge = posDict.SingleOrDefault(d => d.Key == age).Value.OrderBy(d => System.Guid.NewGuid()).ToList();

        // Every troop of this age already on the map is first returned to stock (+1), destroyed
        // and cleared from its element. Only then is the grid refilled from the full stock.
        if(arrayTroopMap.Length > 0)
        {
            foreach (var d in arrayTroopMap)
            {
                GetBattleItemTroopOnMap(d.troopPrefix).UpdateNumberTroop(1);
                // The drag component lives on the troop_drag child that AddTroopAuto creates, so
                // destroying the parent removes the troop sprite as well.
                Destroy(d.transform.parent.gameObject);
                RemoveTroopToMap(d.battlePos.row, d.battlePos.col, d.troopPrefix);
            }
        }
       
        foreach (var d in posListByAge)
        {
            if (!d.IsLock)
            {
                // A random unlocked troop type is picked for each free cell. When that type has
                // run out, or no type of this age is unlocked, the cell is skipped, not retried,
                // so some cells can stay empty even while other types have stock left.
                var troop = FindObjectsOfType<BattleItemTroop>().Where(i => !i.IsLock).ToArray();
                BattleItemTroop battle = troop.Length > 0 ? troop[UnityEngine.Random.Range(0, troop.Length)] : null;

                if (battle == null || battle.numberTroop <= 0 || battle.IsLock)
                {
                    continue;
                }

				// The cell is tagged with the current age before the troop is placed.
				d.age = age;
                AddTroopAuto(battle, d);
            }
        }
        
        // Buttons are rebuilt because filling may have changed which cells hold troops.
        AddButtonUpgradePlace();
    }
    /// <summary>
    /// Spawns the troop sprite on the cell at 1/1.2 of its prefab scale (e.g. 1.2 becomes 1.0),
    /// with a trigger child for dragging. It then lowers the item's stock by one and writes the
    /// troop prefix into the cell's element, which saves the battle data.
    /// </summary>
    private void AddTroopAuto(BattleItemTroop battle, BattlePos item)
    {
        GameObject newTroop = Instantiate(battle.troopAI.gameObject, item.pos, Quaternion.identity) as GameObject;
        newTroop.transform.parent = matrix;
        newTroop.transform.localScale = newTroop.transform.localScale / 1.2f;
        GameObject go = new GameObject("troop_drag");
        go.layer = Layers.NUMBER_UI;
        go.transform.parent = newTroop.transform;
        go.transform.position = Vector3.zero;
        // Setting the local position after the world position leaves the child exactly on the
        // troop's origin.
        go.transform.localPosition = Vector3.zero;
        // Unity raises trigger events only when one of the objects has a Rigidbody. Turning
        // gravity off keeps this one from falling.
        Rigidbody rigidBody = go.AddComponent<Rigidbody>();
        rigidBody.useGravity = false;
        BoxCollider boxCollider = go.AddComponent<BoxCollider>();
        // A trigger box of 0.8 by 0.8 units on the troop_drag child is what the drag logic
        // collides with.
        boxCollider.size = new Vector3(0.8f, 0.8f, 1f);
        boxCollider.isTrigger = true;
        go.AddComponent<BattleTroopDrag>();

        var battleTroop = go.GetComponent<BattleTroopDrag>();
        battleTroop.SetBattlePosition(item);
        battleTroop.SetBattleItem(battle);
        Utils.SortOrderToolkit2D(newTroop.GetComponent<tk2dSprite>(), -item.zIndex);
        battle.UpdateNumberTroop(-1);
        PutTroopToMap(item.row, item.col, battle.troopAI.prefix);
    }
    /// <summary>
    /// Returns true when another tagged troop already sits at pos. Each troop's local x and y are
    /// rounded to one decimal (e.g. 1.04 becomes 1.0) and compared exactly, so pos must be rounded
    /// the same way and be in the same local space. Troops without a parent, and the dragged troop
    /// itself, are skipped.
    /// </summary>
    public bool CheckCanDropTroop(Vector3 pos, GameObject myTroop)
    {
        GameObject[] arrayTroop = GameObject.FindGameObjectsWithTag("PriraRio-Troops");
        foreach (GameObject d in arrayTroop)
        {
            if (d.transform == null || d.transform.parent == null || d.Equals(myTroop))
                continue;

            checkPos.x = (float)Math.Round(d.transform.localPosition.x, 1);
            checkPos.y = (float)Math.Round(d.transform.localPosition.y, 1);
            checkPos.z = 0;

            if (checkPos.x == pos.x && checkPos.y == pos.y)
                return true;
        }
        return false;
    }
    /// <summary>
    /// First pass: troops of this age unlocked at the player's max level, keeping only the first of
    /// each group in itemList order and marking it unlocked. Second pass: every remaining troop of
    /// the age is appended and marked locked. For example, with group members at levels 1 and 3 and
    /// player level 5, only the level 1 one is unlocked. IsLock is set on BattleConfig's own items.
    /// </summary>
    public List<BattleItemTroop> GetAllTroopByAge(int age)
    {
        List<BattleItemTroop> list = new List<BattleItemTroop>();
        List<BattleItemTroop> listTroot = BattleConfig.GetInstance.itemList.ToList();
        int level = GameSharePref.GetMaxCurrentLevel();
        listTroot = listTroot.Where(d => d.levelUnlock <= level && d.ageIconTroop == age).Distinct().ToList();

        foreach (BattleItemTroop child in listTroot)
        {
            if (AddToList(list, child))
            {
                child.IsLock = false;
                list.Add(child);
            }
        }

        listTroot = BattleConfig.GetInstance.itemList.Where(d => d.ageIconTroop == age).ToList();
        foreach (BattleItemTroop child1 in listTroot)
        {
            if (!list.Contains(child1))
            {
                child1.IsLock = true;
                list.Add(child1);
            }
        }
        list = list.ToList();
        return list;
    }

    /// <summary>
    /// Returns false when the list already holds an item of the same group, so only one troop per
    /// group passes the first pass.
    /// </summary>
    bool AddToList(List<BattleItemTroop> list, BattleItemTroop child)
    {
        foreach (BattleItemTroop d in list)
        {
            if (d.group.Equals(child.group))
            {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Returns the first active BattleItemTroop whose troop prefix matches, or null.
    /// FindObjectsOfType gives no fixed order, so with several matches the one returned is not
    /// fixed.
    /// </summary>
    public BattleItemTroop GetBattleItemTroopOnMap(string prefix)
    {
        BattleItemTroop[] array = FindObjectsOfType<BattleItemTroop>();
        if (array.Length > 0)
        {
            foreach (BattleItemTroop d in array)
            {
                if (prefix == d.troopAI.prefix)
                {
                    return d;
                }
            }
        }
        return null;
    }
    /// <summary>
    /// Sets the name on the first element at row and col and saves the whole battle data. When no
    /// element matches, nothing is saved.
    /// </summary>
    public void PutTroopToMap(int row, int col, string name)
    {
        foreach(BattleData.Element d in elementDataList)
        {
            if(d.column == col && d.row == row)
            {
                d.name = name;
                BattleUtils.GetInstance.SaveChange(battleDataMain);
                break;
            }
        }
    }
    /// <summary>
    /// The name argument is unused. The matching element's name is cleared and the data saved.
    /// </summary>
    public void RemoveTroopToMap(int row, int col, string name)
    {
        foreach (BattleData.Element d in elementDataList)
        {
            if (d.column == col && d.row == row)
            {
                d.name = string.Empty;
                BattleUtils.GetInstance.SaveChange(battleDataMain);
                break;
            }
        }
    }
    public void ChangeTroopToMap(int rowCurr, int colCurr, int rowNew, int colNew, string name)
    {
        // Removing before putting means a move to the same cell ends with the troop's name still
        // set.
        RemoveTroopToMap(rowCurr, colCurr, name);
        PutTroopToMap(rowNew, colNew, name);
    }
    // update map Castle Age
    public void BuyElement(BattleData.Element element, BattlePos item)
    {
        // The name is cleared on the passed element, not on the list entry, and only when its row
        // and column exist in elementDataList.
        foreach (BattleData.Element d in elementDataList)
        {
            if (element.column == d.column && element.row == d.row)
            {
                element.name = string.Empty;
                break;
            }
        }
        BattleElementBuy[] arrayElement = FindObjectsOfType<BattleElementBuy>();
        // SingleOrDefault throws if two lock objects share a cell. When there is none, the cell
        // keeps its state and only the save below runs.
        BattleElementBuy battle = arrayElement.SingleOrDefault(d => d.element.column == element.column && d.element.row == element.row);

        if(battle != null)
        {
            ElementCheck elementCheck = Instantiate(rectangle, item.pos, Quaternion.identity) as ElementCheck;
            elementCheck.name = item.row + "_" + item.col;
            elementCheck.transform.parent = matrix;
            elementCheck.battlePos = item;
            item.IsLock = false;
            PutElementCheck(item, elementCheck);
            Destroy(battle.gameObject);
        }
        BattleUtils.GetInstance.SaveChange(battleDataMain);
    }
    /// <summary>
    /// Returns the recruit cost array for the prefix, or null when no troop data uses that name.
    /// </summary>
    public int[] GetCostTroop(string prefix)
    {
        foreach (BattleData.TroopData d in troopNumberDataList)
        {
            if (d.name == prefix)
                return d.recruit_cost;
        }
        return null;
    }
    /// <summary>
    /// Assumes an item with this prefix is in the scene. With none, GetBattleItemTroopOnMap returns
    /// null and the next line throws.
    /// </summary>
    public void BuyTroopSccess(string prefix)
    {
        BattleItemTroop battleItem = GetBattleItemTroopOnMap(prefix);
        battleItem.UpdateBuyTroop();
    }
    /// <summary>
    /// Converts the zero-based cell age to the one-based data age. For example, age 0 reads the
    /// unlock cost entry with age 1.
    /// </summary>
    public int[] GetCostUnLockElementByAge(int age)
    {
        return battleDataMain.element_unlock_cost.SingleOrDefault(d => d.age == (age + 1)).values;
    }
    public int GetCountElementLock(int age)
    {
        // Counts locked cells whose cell age is the given age.
        return posList.Count(d => d.age == age && d.IsLock == true);
    }
    /// <summary>
    /// Hides the marker and files it under the cell's age. Ages outside 0 to 3 are not stored
    /// anywhere.
    /// </summary>
    public void PutElementCheck(BattlePos item, ElementCheck element)
    {
        element.gameObject.SetActive(false);
        if (item.age == 0)
        {
            List<ElementCheck> elementList = elementCheckList.SingleOrDefault(d => d.Key == 0).Value;
            elementList.Add(element);
            elementCheckList[0] = elementList;
        }
        else if (item.age == 1)
        {
            List<ElementCheck> elementList = elementCheckList.SingleOrDefault(d => d.Key == 1).Value;
            elementList.Add(element);
            elementCheckList[1] = elementList;
        }
        else if (item.age == 2)
        {
            List<ElementCheck> elementList = elementCheckList.SingleOrDefault(d => d.Key == 2).Value;
            elementList.Add(element);
            elementCheckList[2] = elementList;
        }
        else if (item.age == 3)
        {
            List<ElementCheck> elementList = elementCheckList.SingleOrDefault(d => d.Key == 3).Value;
            elementList.Add(element);
            elementCheckList[3] = elementList;
        }
    }
    /// <summary>
    /// Moves the cell's marker from the age-1 list to the item.age list and points it at item. This
    /// expects item.age to have just been raised by one and the marker to be in the previous list;
    /// otherwise element is null and the next line throws.
    /// </summary>
    public void ChangeElementCheck(BattlePos item)
    {
        // get old
        List<ElementCheck> elementListOld = elementCheckList.SingleOrDefault(d => d.Key == (item.age - 1)).Value;
        ElementCheck element = elementListOld.SingleOrDefault(d => d.battlePos.col == item.col && d.battlePos.row == item.row);
        element.battlePos = item;

        // get new
        List<ElementCheck> elementListNew = elementCheckList.SingleOrDefault(d => d.Key == item.age).Value;
        elementListNew.Add(element);
        elementCheckList[item.age] = elementListNew;

        // remove old
        elementListOld.Remove(element);
        elementCheckList[item.age - 1] = elementListOld;


    }
    public void ShowElementCheck(int age)
    {
        // Shows every marker filed under the given age. An age with no key changes nothing.
        foreach (KeyValuePair<int, List<ElementCheck>> d in elementCheckList)
        {
            if (d.Key == age)
            {
                List<ElementCheck> listCheck = d.Value;
                foreach (ElementCheck i in listCheck)
                {
                    i.gameObject.SetActive(true);
                }
            }
        }
    }
    public void HideElementCheck(int age)
    {
        foreach (KeyValuePair<int, List<ElementCheck>> d in elementCheckList)
        {
            if (d.Key == age)
            {
                List<ElementCheck> listCheck = d.Value;
                foreach (ElementCheck i in listCheck)
                {
                    i.gameObject.SetActive(false);
                }
            }
        }
    }
    public void UpdateCoin()
    {
    }

    public void ShowBlock()
    {
        block.SetActive(true);
    }

    public void HideBlock()
    {
        block.SetActive(false);
    }

    public void ShowPopupDetail()
    {
        uiRoot.SetActive(true);
        popupDetail.SetActive(true);
    }

    public void ShowTrash()
    {
        // Swaps the two panels' places. HideTrash restores the positions captured in Start.
        panelItem.position = posRemove;
        panelRemove.position = posItem;
    }

    public void HideTrash()
    {
        panelItem.position = posItem;
        panelRemove.position = posRemove;
    }
	
	public GameObject loading;
	
	public void ShowLoading()
	{
		ShowBlock();
		loading.SetActive(true);
	}
	
	public void HideLoading()
	{
		HideBlock();
		loading.SetActive(false);
	}


    void Update()
    {
        // Escape is ignored during the tutorial. Otherwise it saves and leaves exactly as
        // OnClickBack does.
        if (Input.GetKeyDown(KeyCode.Escape) && !TutorialGameManager.isRun)
        {
            BattleUtils.GetInstance.SaveChange(battleDataMain);
            ClientConnection.GetInstance.SaveBattle();
            Application.LoadLevel("HomeScene");
        }
    }
	
	public Transform focus;
    /// <summary>
    /// HideFocus parks the focus marker at x = -100 instead of deactivating it.
    /// </summary>
    Vector3 posFocus = new Vector3(-100f, 0, 0);
    public void ShowIconFocus(Transform pos)
    {
        focus.position = pos.position;
    }
    public void HideFocus()
    {
        focus.position = posFocus;
    }
    List<BattleUpgradePlace> upgradeButtonList = new List<BattleUpgradePlace>();
    public void AddButtonUpgradePlace()
    {
        // Every existing upgrade button is destroyed and the cache cleared first, so a call
        // rebuilds the whole set from rectList. Destroy takes effect at the end of the frame,
        // which is why HasButtonUpgradePlace checks the freshly cleared upgradeButtonList, not the
        // scene.
        BattleUpgradePlace[] arrayButton = FindObjectsOfType<BattleUpgradePlace>();

        foreach(var d in arrayButton)
        {
            Destroy(d.gameObject);
        }

        upgradeButtonList.Clear();
       
        for (int i = 0; i < rectList.Count; i ++)
        {
            BattleData.Element element = rectList[i].element;
			
            // upgrade next column
            if (element.column <= 8 && rectList[i].element.column < rectList[i+1].element.column && rectList[i].battlePos.age < rectList[i+1].battlePos.age && !HasRectangleOfAge(rectList[i + 1].element.column, rectList[i].element.age))
            {
                // upgrade this place ( rect --> button )
                if (!rectList[i].battlePos.IsLock && !HasButtonUpgradePlace(rectList[i].battlePos))
                {
                    BattleUpgradePlace upgradeButton = Instantiate(buttonUpgradePlace, rectList[i].battlePos.pos, Quaternion.identity) as BattleUpgradePlace;
                    Utils.SortOrderToolkit2D(upgradeButton.GetComponent<tk2dSprite>(), -rectList[i].battlePos.zIndex);
                    upgradeButton.element = element;
                    upgradeButton.battlePos = rectList[i].battlePos;
                    upgradeButton.UpdateImg();
                    upgradeButtonList.Add(upgradeButton);

                    // A cell holding a troop keeps its button but hidden.
                    // ShowHideButtonUpgradePlace toggles it when the cell's contents change.
                    if (!string.IsNullOrEmpty(rectList[i].element.name))
                    {
                        upgradeButton.gameObject.SetActive(false);
                    }
                }

            }
        }
    }

    public bool HasRectangleOfAge(int column, int age)
    {
        // True when any rectangle in the column has the given element age (one-based, as stored in
        // the data).
        return rectList.Count(d => d.element.column == column && d.element.age == age) > 0;
    }
    public bool HasButtonUpgradePlace(BattlePos battlePos)
    {
        // Searches only upgradeButtonList, not the scene, so buttons destroyed this frame are not
        // counted.
        BattleUpgradePlace battle = upgradeButtonList.SingleOrDefault(d => d.battlePos.col == battlePos.col && d.battlePos.row == battlePos.row);

        if (battle != null)
            return true;
        return false;
    }
    public void ShowHideButtonUpgradePlace(BattlePos battlePos, bool IsShow)
    {
        // A cell without a button is ignored.
        BattleUpgradePlace battle = upgradeButtonList.SingleOrDefault(d => d.battlePos.col == battlePos.col && d.battlePos.row == battlePos.row);
        if (battle != null)
        {
            battle.gameObject.SetActive(IsShow);
        }
    }
    public Rectangle GetRectangleNextColumn(int column, int row)
    {
        // Returns the rectangle directly to the right in the same row, or null at the grid edge.
        return rectList.SingleOrDefault(d => d.element.column == column + 1 && d.element.row == row);
    }
    public Rectangle GetRectangleByElement(BattleData.Element element)
    {
        return rectList.SingleOrDefault(d => d.element.column == element.column && d.element.row == element.row);
    }

    public void Save()
    {
        BattleUtils.GetInstance.SaveChange(battleDataMain);
    }
    // using update block and element when button upgrade moving to next column in ele row
    public void ReloadButtonUpgrade()
    {
        // Invokes Reload by name after 0.08 seconds, so renaming Reload silently stops this from
        // working.
        Invoke("Reload",0.08f);
    }
    void Reload()
    {
        // Cell ages may have changed, so all four age snapshots are rebuilt before the buttons are
        // recreated.
        UpdatePosDict(0);
        UpdatePosDict(1);
        UpdatePosDict(2);
        UpdatePosDict(3);

        AddButtonUpgradePlace();
    }
}
