using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scenes of the game: for each, the objects with the project's components that its scripts
/// expect and the named or tagged objects they look up. No art; serialized fields left null get
/// blank placeholders from the engine.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// The first scene, the one holding Loading (the code never names it).
	/// </summary>
	public const string FIRST = "LoadingScene";

	/// <summary>
	/// The engine's scene hook: builds the objects of the named scene.
	/// </summary>
	public static void Build(string name)
	{
		switch (name) {
		case FIRST: LoadingScene(); break;
		case "HomeScene": HomeScene(); break;
		case "MapScene": MapScene(); break;
		case "MainGameScene": MainGameScene(); break;
		case "BattleScene": BattleScene(); break;
		case "BoardScene": BoardScene(); break;
		case "HistoryScene": HistoryScene(); break;
		case "RankScene": RankScene(); break;
		case "BookScene": BookScene(); break;
		case "DownloadScene": DownloadScene(); break;
		default: Debug.LogError("No scene named " + name); break;
		}
	}

	public static void LoadingScene()
	{
		Make.MainCamera();
		Make.Add<Loading>("Loading");
	}

	/// <summary>
	/// The expansion-file check (the host starts it when named as its first scene): it loads
	/// HomeScene when an OBB file is present, else has the OBB plug-in fetch one.
	/// </summary>
	public static void DownloadScene()
	{
		Make.MainCamera();
		Make.Add<DownloadObb>("DownloadObb");
	}

	public static void HomeScene()
	{
		Make.MainCamera();
		GameObject root = Make.UiRoot();
		Make.Add<HomeManager>("HomeManager", root);
	}

	/// <summary>
	/// The world map: one level button per level file, from level 1 on the left.
	/// </summary>
	public static void MapScene()
	{
		Make.MainCamera();
		GameObject root = Make.UiRoot();
		UIMapManager map = Make.Add<UIMapManager>("UIMapManager", root);
		map.map = Make.Obj("map", map.gameObject);
		map.gridLevel = Prefabs.Grid<PriraDor.GridManager>("gridLevel", map.map);
		for (int level = 1; level <= LEVEL_COUNT; level++) {
			PriraDor.GridItem item = Prefabs.Item<PriraDor.GridItem>("level" + level, map.gridLevel.gameObject);
			item.transform.localPosition = new Vector3(200 * level, 0, 0);
		}
		map.TotalStar12 = Make.Add<UILabel>("TotalStar12", map.gameObject);
		map.TotalStar12.gameObject.AddComponent<TweenScale>().enabled = false;
		map.TotalStar23 = Make.Add<UILabel>("TotalStar23", map.gameObject);
		map.TotalStar23.gameObject.AddComponent<TweenScale>().enabled = false;
		map.Pointer = Make.Obj("Pointer", map.gameObject);
		map.Pointer.SetActive(false);
		map.starManager = Make.Add<UIGame.StarManager>("starManager", Troops.Holder(root));
		map.starManager.stars = new UISprite[3];
		for (int i = 0; i < map.starManager.stars.Length; i++) {
			map.starManager.stars[i] = Make.Add<UISprite>("star" + (i + 1), map.starManager.gameObject);
		}
	}

	/// <summary>
	/// Levels with a data file (src/Resources/level1.txt ...).
	/// </summary>
	public const int LEVEL_COUNT = 7;

	/// <summary>
	/// The level's gate screen; LoadLevelAsync loads the game world (_ParentGame01 ...) from
	/// Resources.
	/// </summary>
	public static void MainGameScene()
	{
		Make.MainCamera();
		LoadLevelAsync loader = Make.Add<LoadLevelAsync>("LoadLevelAsync");
		loader.parentGame = Make.Obj("parentGame", loader.gameObject);
		loader.gateLeft = Make.Obj("gateLeft", loader.parentGame);
		loader.gateRight = Make.Obj("gateRight", loader.parentGame);
		loader.headDragon = Make.Add<tk2dSprite>("headDragon", loader.parentGame);
		loader.lights = new tk2dSprite[3];
		for (int i = 0; i < loader.lights.Length; i++) {
			loader.lights[i] = Make.Add<tk2dSprite>("light" + i, loader.parentGame);
		}
	}

	/// <summary>
	/// The arena lobby: the army grid, one bar item per troop (BattleConfig) and the lobby's
	/// buttons and popups.
	/// </summary>
	public static void BattleScene()
	{
		Make.MainCamera();
		GameObject root = Make.UiRoot();
		// BattleConfig keeps itself across scene loads, so its bar items and their troops live under it
		BattleConfig config = Make.Add<BattleConfig>("BattleConfig");
		GameObject holder = Troops.Holder(config.gameObject);
		BattleManager battle = Make.Add<BattleManager>("BattleManager");
		battle.matrix = Make.Obj("_Matrix", battle.gameObject).transform;
		battle.uiRoot = root;

		battle.rectangle = Make.Add<ElementCheck>("rectangle", holder);
		battle.rectangle.gameObject.AddComponent<BoxCollider>();
		GameObject rectangleLock = Make.TkButton("rectangleLock", holder).gameObject;
		rectangleLock.AddComponent<tk2dSprite>();
		rectangleLock.AddComponent<BattleElementBuy>();
		battle.rectangleLock = rectangleLock;
		battle.rectAge = Make.Add<Rectangle>("rectAge", holder);
		battle.rectAge.gameObject.AddComponent<tk2dTextMesh>();
		GameObject upgradePlace = Make.TkButton("buttonUpgradePlace", holder).gameObject;
		upgradePlace.AddComponent<tk2dSprite>();
		battle.buttonUpgradePlace = upgradePlace.AddComponent<BattleUpgradePlace>();

		battle.btnNext = Make.TkButton("ButtonNext", battle.gameObject);
		battle.btnAuto = Make.TkButton("ButtonAuto", battle.gameObject);
		battle.btnBuyBaseHP = Make.TkButton("ButtonBuyBaseHP", battle.gameObject);
		battle.btnFight = Make.TkButton("ButtonFight", battle.gameObject);
		battle.btnHistory = Make.TkButton("ButtonHistory", battle.gameObject);
		battle.btnAvatar = Make.TkButton("ButtonAvatar", battle.gameObject);
		battle.btnBuyStamina = Make.TkButton("ButtonBuyStamina", battle.gameObject);
		battle.btnBuyTimerAge = Make.TkButton("ButtonBuyTimerAge", battle.gameObject);
		battle.btnBack = Make.TkButton("ButtonBack", battle.gameObject);
		battle.btnShop = Make.TkButton("ButtonShop", battle.gameObject);
		// the troop bar along the screen's bottom; the trash panel waits below the screen and
		// takes the bar's place during a drag
		battle.panelItem = Make.Obj("panelItem", battle.gameObject).transform;
		battle.panelItem.localPosition = new Vector3(0, -2.6f, 0);
		battle.mainPanel = Make.Obj("mainPanel", battle.panelItem.gameObject).transform;
		battle.mainPanel.localPosition = new Vector3(-3, 0, 0);
		battle.panelRemove = Make.Obj("panelRemove", battle.gameObject, "PriraRio-PanelBattle").transform;
		battle.panelRemove.localPosition = new Vector3(0, -4.5f, 0);
		battle.panelRemove.gameObject.AddComponent<BoxCollider>().size = new Vector3(8, 1, 1);

		config.itemList = new List<BattleItemTroop>();
		foreach (Troops.Kind kind in Troops.KINDS) {
			GameObject go = Make.Obj(kind.prefix, holder, "PriraRio-IconTroop");
			go.AddComponent<tk2dSprite>();
			go.AddComponent<BoxCollider>();
			Make.Add<tk2dTextMesh>("_TxtNumber", Make.Obj("_panel", go));
			BattleItemTroop item = go.AddComponent<BattleItemTroop>();
			item.troopAI = Troops.Troop(kind, holder);
			item.levelUnlock = kind.levelUnlock;
			item.ageIconTroop = kind.age;
			item.group = kind.group;
			config.itemList.Add(item);
		}

		Make.Add<BattlePanelUI>("BattlePanelUI", battle.gameObject);
		Make.Add<BattleNextAge>("BattleNextAge", battle.gameObject);
		tk2dButton buyTroop = Make.TkButton("ButtonBuyTroop", battle.gameObject);
		buyTroop.gameObject.AddComponent<ButtonBuyTroopManager>();
		battle.shop = Prefabs.WindowShop();
		battle.shop.transform.SetParent(root.transform, false);
		battle.shop.SetActive(false);
		battle.popupDetail = Make.Obj("PopupBattleDetail", root);
		battle.popupDetail.AddComponent<PopupBattleDetail>();
		battle.popupInformation = Make.Obj("PopupBattleAccInformation", root);
		battle.popupInformation.AddComponent<PopupBattleAccInformation>();
		battle.popupDetail.SetActive(false);
		battle.popupInformation.SetActive(false);
	}

	/// <summary>
	/// Matchmaking: both players' avatars, the attack panel (slid in when an opponent is found) and
	/// the buttons to attack, search again and go back.
	/// </summary>
	public static void BoardScene()
	{
		Make.MainCamera();
		GameObject root = Make.UiRoot();
		BoardManager board = Make.Add<BoardManager>("BoardManager", root);
		board.avatarTroop = Avatar("avatarTroop", board.gameObject);
		board.avatarEnemy = Avatar("avatarEnemy", board.gameObject);
		board.avatarEnemy.IsEnemy = true;
		board.panelAtack = Make.Obj("panelAtack", board.gameObject);
		Make.Button("ButtonAttack", board.panelAtack, board, "OnClickAttack");
		Make.Button("ButtonNext", board.gameObject, board, "OnClickNext");
		Make.Button("ButtonBack", board.gameObject, board, "OnClickBack");
		board.popupInfo = Make.Obj("PopupBattleAccInformation", root);
		board.popupInfo.AddComponent<PopupBattleAccInformation>();
		board.popupInfo.SetActive(false);
	}

	static AvatarGame Avatar(string name, GameObject parent)
	{
		GameObject go = Make.Obj(name, parent);
		go.AddComponent<BoxCollider>();
		go.AddComponent<TweenPosition>().enabled = false;
		return go.AddComponent<AvatarGame>();
	}

	/// <summary>
	/// Battle history: the grid that gets one row per past battle, each with its replay and revenge
	/// buttons.
	/// </summary>
	public static void HistoryScene()
	{
		Make.MainCamera();
		GameObject root = Make.UiRoot();
		BattleHistoryManager history = Make.Add<BattleHistoryManager>("BattleHistoryManager", root);
		history.itemHistory = Make.Obj("itemHistory", Troops.Holder(root));
		BattleItemHistory row = history.itemHistory.AddComponent<BattleItemHistory>();
		Make.Button("buttonReplay", row.gameObject, row, "OnClickReplay");
		Make.Button("buttonRevenge", row.gameObject, row, "OnClickRevenge");
		history.grid = Make.Add<UIGrid>("grid", history.gameObject);
	}

	/// <summary>
	/// Ranks: one tab per table the server sends; each tab's toggle shows its table, the first at
	/// the start.
	/// </summary>
	public static void RankScene()
	{
		Make.MainCamera();
		GameObject root = Make.UiRoot();
		GameObject holder = Troops.Holder(root);
		GameObject row = Make.Obj("rankItem", holder);
		row.AddComponent<DRankItem>();
		RankManager rank = Make.Add<RankManager>("RankManager", root);
		rank.tabItem = new TabItem[2];
		for (int i = 0; i < rank.tabItem.Length; i++) {
			UIToggle toggle = Make.Add<UIToggle>("tab" + (i + 1), rank.gameObject);
			toggle.gameObject.AddComponent<BoxCollider>();
			toggle.group = 1;
			toggle.startsActive = i == 0;
			toggle.onChange.Add(new EventDelegate(rank, "OnTabChange"));
			TabItem tab = Make.Add<TabItem>("table" + (i + 1), toggle.gameObject);
			toggle.gameObject.AddComponent<UIToggledObjects>().activate.Add(tab.gameObject);
			tab.grid = Prefabs.Grid<DGridManager>("grid", tab.gameObject);
			tab.rankItemPrefab = row;
			rank.tabItem[i] = tab;
		}
	}

	/// <summary>
	/// The troop book: four era grids of troops (each with its troop prefab), the troop popup with
	/// its upgrade and equipment slots, and the equipment tab.
	/// </summary>
	public static void BookScene()
	{
		Make.MainCamera();
		GameObject root = Make.UiRoot();
		GameObject holder = Troops.Holder(root);
		// first in the scene, so that its reward is in the coins that the book shows
		TutorialManager tutorial = Make.Add<TutorialManager>("TutorialManager", root);
		BookManager book = Make.Add<BookManager>("BookManager", root);
		book.stoneAge = Prefabs.Grid<PriraDor.GridManager>("stoneAge", book.gameObject);
		book.toolAge = Prefabs.Grid<PriraDor.GridManager>("toolAge", book.gameObject);
		book.broneAge = Prefabs.Grid<PriraDor.GridManager>("broneAge", book.gameObject);
		book.ironAge = Prefabs.Grid<PriraDor.GridManager>("ironAge", book.gameObject);
		PriraDor.GridManager[] ages = { book.stoneAge, book.toolAge, book.broneAge, book.ironAge };

		List<SoliderItem> soliders = new List<SoliderItem>();
		List<TroopAI> troops = new List<TroopAI>();
		foreach (Troops.Kind kind in Troops.KINDS) {
			TroopAI troop = Troops.Troop(kind, holder);
			troops.Add(troop);
			SoliderItem item = Prefabs.Item<SoliderItem>(kind.prefix, ages[kind.age].gameObject);
			item.Button = item.GetComponent<UIButton>();
			item.toggleStars = new ToggleStar[0];
			item.requiredLevel = kind.levelUnlock.ToString();
			item.prefix = kind.prefix;
			item.charactorPrefab = troop.gameObject;
			soliders.Add(item);
		}

		UIPopupInfo popup = Make.Add<UIPopupInfo>("UIPopupInfo", book.gameObject);
		book.popupInfo = popup;
		popup.UpgradeButton = Make.Button("UpgradeButton", popup.gameObject);
		popup.star = new UIButton[3];
		for (int i = 0; i < popup.star.Length; i++) {
			popup.star[i] = Make.Button("star" + (i + 1), popup.gameObject);
		}
		popup.upgradeItemSlots = new UISprite[6];
		for (int i = 0; i < popup.upgradeItemSlots.Length; i++) {
			UIButton slot = Make.Button("slot" + (i + 1), popup.gameObject);
			popup.upgradeItemSlots[i] = Make.Add<UISprite>("sprite", slot.gameObject);
		}
		popup.soliderItems = soliders.ToArray();
		popup.upgradeGrid = Prefabs.Grid<PriraDor.GridManager>("upgradeGrid", popup.gameObject);
		popup.upgradeEffect = Make.Add<UIAnimation>("upgradeEffect", popup.gameObject);
		popup.upgradeEffect.gameObject.SetActive(false);

		ItemTabManager items = Make.Add<ItemTabManager>("ItemTabManager", book.gameObject);
		popup.itemTabManager = items;
		items.charactorPrefabs = troops.ToArray();
		items.buyButton = Make.Button("buyButton", items.gameObject);
		items.itemEffect = Make.Add<UIAnimation>("itemEffect", items.gameObject);
		items.itemEffect.gameObject.SetActive(false);
		items.itemTroopManager = Prefabs.Grid<PriraDor.GridManager>("itemTroopManager", items.gameObject);
		items.itemTropPrefab = Make.Obj("itemTropPrefab", holder);
		items.itemTropPrefab.AddComponent<PriraDor.GridItem>();
		items.itemTropPrefab.AddComponent<UISprite>();
		items.attackManager = UpgradeGrid("attackManager", items.gameObject, ItemGroup.ATTACK, "Attack-Item3-BarbaricSmash", "club_man");
		items.amorManager = UpgradeGrid("amorManager", items.gameObject, ItemGroup.AMOR, "Armor-Item2-LeatherHat", "club_man");
		items.hpManager = UpgradeGrid("hpManager", items.gameObject, ItemGroup.HP, "HP-Item8-MountainMight", "bow_man");
		items.speedManager = UpgradeGrid("speedManager", items.gameObject, ItemGroup.SPEED, "Speed-Item19-DarkHorse", "scout");
		items.attackTimeManager = UpgradeGrid("attackTimeManager", items.gameObject, ItemGroup.ATTACK_TIME, "Speed attack-Item25-RainOfArrows ", "bow_man");
		items.coolDownManager = UpgradeGrid("coolDownManager", items.gameObject, ItemGroup.COOLDOWN, "Cooldown time-Item20-wall", "small_wall");
		items.rangeManager = UpgradeGrid("rangeManager", items.gameObject, ItemGroup.RANGE, "Range-Item29-ArrowsOfGod", "bow_man");
		List<UpgradeItem> all = new List<UpgradeItem>();
		foreach (PriraDor.GridManager grid in new[] { items.attackManager, items.amorManager, items.hpManager, items.speedManager,
			items.attackTimeManager, items.coolDownManager, items.rangeManager }) {
			foreach (UpgradeItem item in grid.GetComponentsInChildren<UpgradeItem>()) {
				all.Add(item);
			}
		}
		popup.allUpgradeItems = all.ToArray();
		popup.gameObject.SetActive(false);

		// the boosts sold for gems (GameItemManager reads them), in a grid of the equipment tab
		PriraDor.GridManager magicManager = Prefabs.Grid<PriraDor.GridManager>("magicManager", items.gameObject);
		foreach (IMagicType type in new[] { IMagicType.HP_BASE_BONUS, IMagicType.GOLD_PRODUCTION, IMagicType.FOOD_PRODUCTION,
			IMagicType.DEFENSE_TIME, IMagicType.RESOUCE_BONUS, IMagicType.HP_MINE_BONUS }) {
			MagicItem magic = Prefabs.Item<MagicItem>(type.ToString(), magicManager.gameObject);
			magic.type = type;
			magic.canBuy = true;
			magic.cost = 10;
			magic.maxDay = 7;
			magic.buyButton = Make.Button("buy" + type, magic.gameObject);
		}

		// the upgrade tutorial after level 2: the club man, then its upgrade button (no instructor
		// lines); it raises the depth of each button's first child sprite
		Make.Add<UISprite>("sprite", popup.UpgradeButton.gameObject);
		tutorial.buttons = new UIButton[] { soliders[0].Button, popup.UpgradeButton };
		tutorial.MAX_STEP_TO_FINISH = tutorial.buttons.Length;
		tutorial.delayTimeForButtonVisibles = new float[] { 0.5f, 0.5f, 0.5f };
		tutorial.arrowDirections = new ArrowDirection[] { ArrowDirection.TOP_SIDE, ArrowDirection.TOP_SIDE };
		tutorial.messages = new string[0];
		tutorial.instructorSide = new InstructorDirection[0];
		tutorial.instructorActions = new InstructorNextAction[3];
		tutorial.arrow = Make.Add<TweenPosition>("arrow", tutorial.gameObject).gameObject;
		tutorial.transparent = Make.Obj("transparent", tutorial.gameObject);
		tutorial.messageBackground = Make.Obj("messageBackground", tutorial.gameObject);
		foreach (GameObject go in new[] { tutorial.arrow, tutorial.transparent, tutorial.messageBackground }) {
			go.SetActive(false);
		}
	}

	/// <summary>
	/// An equipment grid of the book with one item, named by its purchase key.
	/// </summary>
	static PriraDor.GridManager UpgradeGrid(string name, GameObject parent, ItemGroup group, string avatar, string troop)
	{
		PriraDor.GridManager grid = Prefabs.Grid<PriraDor.GridManager>(name, parent);
		UpgradeItem item = Prefabs.Item<UpgradeItem>(avatar, grid.gameObject);
		item.group = group;
		item.addition = 10;
		item.cost = "500";
		item.avatar = avatar;
		item.troopSpriteNames = new string[] { troop };
		item.itemName = avatar;
		item.desc = group.ToString();
		item.desc2 = "+10";
		item.AvatarSprite = avatar;
		item.AvatarDisableSprite = avatar + "_dis";
		return grid;
	}
}
