using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The prefabs that the code loads from Resources by name, each with the project's components that
/// its scripts expect. Serialized fields left null get blank placeholders from the engine.
/// </summary>
public static class Prefabs
{
	/// <summary>
	/// The engine's prefab hook: the prefab for a Resources path, or null when none is listed.
	/// </summary>
	public static GameObject Build(string path)
	{
		switch (path) {
		case "LoadingSystem": return LoadingSystem();
		case "PopupSystem": return PopupSystem<PriraDor.PopupSystem>(path);
		case "BFPopupSystem": return PopupSystem<RenbeDor.BFPopupSystem>(path);
		case "WindowShop": return WindowShop();
		case "tkHintMessage": return TkHintMessage();
		case "Input": return Input();
		case "_ParentGame01":
		case "_ParentGame02":
		case "_ParentGameOnline01":
		case "_ParentGameOnline02":
			return ParentGame(path);
		case "_Tutorial": return Tutorial();
		case "ButtonHome": return ButtonHome();
		}
		return null;
	}

	public static GameObject LoadingSystem()
	{
		GameObject go = Make.Obj("LoadingSystem");
		go.AddComponent<LoadingSystem>();
		return go;
	}

	/// <summary>
	/// A popup system (the game's or the SDK's): its window, the tween that opens and closes it,
	/// stopped until the popup shows, set in the component's popup and tweens fields.
	/// </summary>
	static GameObject PopupSystem<T>(string name) where T : Component
	{
		GameObject go = Make.Obj(name);
		T popup = go.AddComponent<T>();
		TweenScale tween = Make.Add<TweenScale>("popup", go);
		tween.duration = 0.3f;
		tween.enabled = false;
		typeof(T).GetField("popup").SetValue(popup, tween.gameObject);
		typeof(T).GetField("tweens").SetValue(popup, new UITweener[] { tween });
		return go;
	}

	/// <summary>
	/// An NGUI grid whose items are the given children.
	/// </summary>
	public static T Grid<T>(string name, GameObject parent) where T : Component
	{
		GameObject go = Make.Obj(name, parent);
		go.AddComponent<UIGrid>();
		return go.AddComponent<T>();
	}

	/// <summary>
	/// A grid item: its object, collider and button.
	/// </summary>
	public static T Item<T>(string name, GameObject grid) where T : Component
	{
		UIButton button = Make.Button(name, grid);
		return button.gameObject.AddComponent<T>();
	}

	public static GameObject WindowShop()
	{
		GameObject go = Make.Obj("WindowShop");
		ShopManager shop = go.AddComponent<ShopManager>();
		shop.gemManager = Grid<PriraDor.GridManager>("gemManager", go);
		shop.goldManager = Grid<PriraDor.GridManager>("goldManager", go);
		// shown when the server's init information carries a top-up URL
		shop.buttonTopup = Make.Button("buttonTopup", go, shop, "OnClickTopup").gameObject.AddComponent<UISprite>();
		ShopItem(shop.gemManager.gameObject, "gems_100", 100, 0, 0.99f);
		ShopItem(shop.gemManager.gameObject, "gems_550", 550, 0, 4.99f);
		ShopItem(shop.goldManager.gameObject, "coins_1000", 0, 1000, 0.99f);
		ShopItem(shop.goldManager.gameObject, "coins_5500", 0, 5500, 4.99f);
		return go;
	}

	static void ShopItem(GameObject grid, string sku, int gem, int gold, float cost)
	{
		ItemShop item = Item<ItemShop>(sku, grid);
		item.sku = sku;
		item.gem = gem;
		item.gold = gold;
		item.cost = cost;
	}

	public static GameObject TkHintMessage()
	{
		GameObject go = Make.Obj("tkHintMessage");
		go.AddComponent<tk2dTextMesh>();
		go.AddComponent<tkHintMessage>();
		return go;
	}

	public static GameObject Input()
	{
		GameObject go = Make.Obj("Input");
		go.AddComponent<TextInput>();
		return go;
	}

	/// <summary>
	/// The button that takes a replay back to the arena.
	/// </summary>
	public static GameObject ButtonHome()
	{
		GameObject go = Make.TkButton("ButtonHome", null).gameObject;
		go.AddComponent<ButtonBackHome>();
		return go;
	}

	/// <summary>
	/// The campaign tutorials' helper. Its content object is named "_Tutorial", the name that
	/// TutorialGameManager looks for.
	/// </summary>
	public static GameObject Tutorial()
	{
		GameObject go = Make.Obj("_Tutorial");
		GameObject content = Make.Obj("_Tutorial", go);
		TutorialGameManager tutorial = go.AddComponent<TutorialGameManager>();
		tutorial.supporter = Make.Obj("supporter", content).transform;
		tutorial.txtDescription = Make.Add<tk2dTextMesh>("txtDescription", tutorial.supporter.gameObject);
		tutorial.arrow = Make.Obj("arrow", content).transform;
		tutorial.fade = Make.Obj("fade", content);
		tutorial.handDrag = Make.Obj("handDrag", content);
		tutorial.arrow.gameObject.SetActive(false);
		tutorial.fade.SetActive(false);
		tutorial.handDrag.SetActive(false);
		return go;
	}

	// ---- the game world of a level or an arena fight ----

	/// <summary>
	/// The level tasks (StarManager's ids 1..9) with the briefing texts, where "%" is the level's
	/// number; each shows in a copy of the task prefab.
	/// </summary>
	static List<StarData> Tasks(ItemTaskHandler taskPref)
	{
		List<StarData> list = new List<StarData>();
		list.Add(Task(StarManager.FINISH_WITH_TIMER, "Finish within %", StarData.TaskType.Fail, taskPref));
		list.Add(Task(StarManager.KILL_ENEMY, "Kill % enemies", StarData.TaskType.Success, taskPref));
		list.Add(Task(StarManager.TROOP_DEAD, "Lose fewer than % troops", StarData.TaskType.Fail, taskPref));
		list.Add(Task(StarManager.CASTLE_HP, "Keep your castle undamaged", StarData.TaskType.Fail, taskPref));
		list.Add(Task(StarManager.MINE_NOT_LOSE, "Lose no more than % mines", StarData.TaskType.Fail, taskPref));
		list.Add(Task(StarManager.AGE_UPGRADE, "Reach the % age", StarData.TaskType.Success, taskPref));
		list.Add(Task(StarManager.YIELD_MINE_GOLD_PRODUCT, "Produce % gold", StarData.TaskType.Success, taskPref));
		list.Add(Task(StarManager.YIELD_MINE_FOOD_PRODUCT, "Produce % food", StarData.TaskType.Success, taskPref));
		list.Add(Task(StarManager.KILL_BOSS, "Kill the boss", StarData.TaskType.Success, taskPref));
		return list;
	}

	static StarData Task(int id, string description, StarData.TaskType type, ItemTaskHandler taskPref)
	{
		StarData data = new StarData();
		data.taskId = id;
		data.description = description;
		data.iconName = "task_" + id;
		data.type = type;
		data.taskPref = taskPref;
		return data;
	}

	/// <summary>
	/// The game world that LoadLevelAsync loads: GameManager (on the root, so it wakes first and
	/// loads the level before the others read it), the config with the troop and enemy prefabs,
	/// the pools, the map with its lanes, spawners and castles, the battle bar and the popups.
	/// </summary>
	public static GameObject ParentGame(string name)
	{
		GameObject root = Make.Obj(name);
		GameManager game = root.AddComponent<GameManager>();
		root.AddComponent<AutoModeManager>();
		root.AddComponent<GameItemManager>();
		root.AddComponent<TroopManager>();
		root.AddComponent<ScreenResolutionManager>();
		SoundTrackManager sound = root.AddComponent<SoundTrackManager>();
		// the four clips that its sound ids index
		sound.soundList = new List<AudioClip> { new AudioClip(), new AudioClip(), new AudioClip(), new AudioClip() };
		sound.musicBG = root.AddComponent<AudioSource>();
		GameObject holder = Troops.Holder(root);

		// config: the prefabs the level data names
		ConfigGame config = Make.Add<ConfigGame>("_ConfigGame", root);
		config.troops = new List<TroopAI>();
		config.networkTroops = new List<TroopAI>();
		List<TroopIconHandler> icons = new List<TroopIconHandler>();
		foreach (Troops.Kind kind in Troops.KINDS) {
			TroopAI troop = Troops.Troop(kind, holder);
			config.troops.Add(troop);
			config.networkTroops.Add(Troops.NetworkTroop(kind, holder));
			icons.Add(Troops.Icon(kind, troop, holder));
		}
		config.troopIcons = icons.ToArray();
		config.enemies = Troops.Enemies(holder);
		config.obsMap = new List<Obstacle>();
		config.hiddenObs = new List<HiddenObstacle>();

		// pools (PoolUtils names them)
		game.troopPool = Pool(Constants.Pool.TROOPS, root).transform;
		game.troopPool.gameObject.AddComponent<PoolCustom>();
		game.bulletPool = Pool(Constants.Pool.BULLET, root).transform;
		game.explosionPool = Pool(Constants.Pool.EXPLOSIONS, root).transform;
		game.IconPool = Pool(Constants.Pool.ICONS, root).transform;
		game.obsMinesPool = Pool(Constants.Pool.OBS_AND_MINES, root).transform;

		// map: lanes (troop spawners, row 0 lowest), enemy spawners and castles in the matrix
		GameObject map = Make.Obj("_Map", root);
		game.mapHandler = map.AddComponent<MapScrollHandler>();
		GameObject matrix = Make.Obj("_Matrix", map);
		matrix.transform.localScale = new Vector3(0.01f, 0.01f, 1);
		game.matrix = matrix.transform;
		// spells and dragged troops are placed in the matrix's units
		game.parentAnchor = matrix;
		for (int row = 0; row < 5; row++) {
			float y = Constants.TILE_HEIGHT * (row - 3) + Constants.TILE_HEIGHT / 2;
			GameObject lane = Make.Obj("SpawnTroop0" + row, matrix, "PriraRio-Spawner-Troops");
			lane.transform.localPosition = new Vector3(0, y, 4 - row);
			GameObject spawnEnemy = Make.Obj("SpawnEnemy0" + row, matrix, "PriraRio-Spawner-Enemies");
			spawnEnemy.transform.localPosition = new Vector3(0, y, 4 - row);
		}
		game.castleTroop = Castle("CastleTroop", CastleType.Castle_Troop, "PriraRio-CastleTroop", Troops.TAG_TROOPS, matrix);
		game.castleEnemy = Castle("CastleEnemy", CastleType.Castle_Enemy, "PriraRio-CastleEnemy", Troops.TAG_ENEMIES, matrix);
		// the danger area: a trigger over the enemy's half of a 12-tile map, where GameManager moves it
		game.areaDanger = Make.Add<AreaDangerHandler>("areaDanger", matrix);
		BoxCollider2D danger = game.areaDanger.gameObject.AddComponent<BoxCollider2D>();
		danger.isTrigger = true;
		danger.size = new Vector2(Constants.TILE_WIDTH * 6, Constants.TILE_HEIGHT * 6);
		game.spawnMain = Make.Add<Spawner>("_Spawner", root);

		// battle bar and HUD
		// the bar along the screen's bottom, in pixels (ScreenResolutionManager lays out its items)
		GameObject hud = Make.Obj("_HUD", root);
		hud.transform.localPosition = new Vector3(0, -2.8f, 0);
		hud.transform.localScale = new Vector3(0.01f, 0.01f, 1);
		for (int i = 1; i <= 10; i++) {
			Make.Obj("_Item" + i.ToString("00"), hud, "PriraRio-Troop-Items");
		}
		game.prefIconHandler = Make.ProgressBar("prefIconHandler", holder).gameObject;
		game.mineGroupButton = Make.Obj("_MineGroupButtons", hud);
		ButtonMineGroupManager mineButtons = game.mineGroupButton.AddComponent<ButtonMineGroupManager>();
		mineButtons.buttonUpgrade = Make.TkButton("_ButtonBuildAndUpgrade", game.mineGroupButton);
		mineButtons.buttonUpgrade.gameObject.AddComponent<tk2dSprite>();
		config.mines = new MineClickHandler[] { MineSlot("nav_food", MineType.Food, mineButtons, holder), MineSlot("nav_gold", MineType.Gold, mineButtons, holder) };
		// no slot chosen yet: a slot prefab rather than a blank slot in the bar
		mineButtons.mineClickHandler = config.mines[1];
		PanelBuyTroop panelBuy = Make.Add<PanelBuyTroop>("_PanelBuyTroop", hud);
		panelBuy.btnAdd = Make.TkButton("_ButtonAdd", panelBuy.gameObject);
		panelBuy.btnAdd.gameObject.AddComponent<tk2dSprite>();
		panelBuy.btnSub = Make.TkButton("_ButtonSub", panelBuy.gameObject);
		panelBuy.btnSub.gameObject.AddComponent<tk2dSprite>();
		Make.Add<PopupBuyTroop>("_PopupBuyTroop", hud);
		Make.Obj("_ItemDragTroops", hud);
		game.ageIconHandle = AgeButton(hud);
		Make.Obj("EffectLevelUp", hud);
		tk2dButton finishNow = Make.TkButton("_ButtonFinishNow", hud);
		finishNow.gameObject.AddComponent<tk2dSprite>();
		finishNow.gameObject.AddComponent<ButtonFinishNow>();
		tk2dButton pause = Make.TkButton("_ButtonPause", hud);
		pause.gameObject.AddComponent<ButtonPauseGame>();
		tk2dButton speed = Make.TkButton("_ButtonSpeed", hud);
		speed.gameObject.AddComponent<ButtonSpeed>();
		tk2dButton autoDeploy = Make.TkButton("_ButtonAutoDeploy", hud);
		autoDeploy.gameObject.AddComponent<ButtonAutoDeploy>();
		Magic("_MagicFire", MagicType.Fire, hud, holder);
		Magic("_MagicIce", MagicType.Ice, hud, holder);
		Magic("_MagicSacred", MagicType.BuffHp, hud, holder);
		MiniMapManager miniMap = Make.Add<MiniMapManager>("_MiniMap", hud);
		miniMap.spawnTroops = new Transform[0];
		miniMap.navigates = new GameObject[0];

		StarManager stars = Make.Add<StarManager>("_StarManager", hud);
		stars.taskList = Tasks(Make.Add<ItemTaskHandler>("_Task", holder, "PriraRio-Task"));

		NoticeGame notice = Make.Add<NoticeGame>("_NoticeGame", hud);
		notice.panel01 = Make.Obj("panel01", notice.gameObject);
		notice.panel01.AddComponent<tk2dSlicedSprite>();
		Make.Add<Warning>("_Warning", hud).gameObject.AddComponent<UILabel>();
		Make.Add<NoticeServer>("_NoticeServer", hud);

		// the level's briefing (moves in when shown)
		PopupGameMode mode = Make.Add<PopupGameMode>("_PopupGameMode", hud);
		mode.transform.localPosition = new Vector3(0, 10, 0);
		mode.buttonBack = Make.TkButton("buttonBack", mode.gameObject);
		mode.textPlay = Make.TkButton("textPlay", mode.gameObject);
		mode.buttonPlay = Make.TkButton("buttonPlay", mode.gameObject);
		mode.iconTroop = Make.Add<tk2dSprite>("iconTroop", holder);
		mode.iconEnemy = Make.Add<tk2dSprite>("iconEnemy", holder);

		// NGUI popups of the level's end and pause, shown by GameManager
		game.uiRootPopup = Make.Obj("_UIRootPopup", root);
		game.uiRootPopup.AddComponent<UIRoot>();
		game.popupWin = Make.Obj("_PopupFinish", game.uiRootPopup);
		PopupFinish finish = game.popupWin.AddComponent<PopupFinish>();
		finish.txtCoin = NumberLabel("txtCoin", game.popupWin);
		finish.txtMorale = NumberLabel("txtMorale", game.popupWin);
		finish.particle = Make.Obj("particle", holder);
		finish.popupNewTroop = Make.Add<PopupShowNewTroop>("_PopupShowNewTroop", game.uiRootPopup);
		// the popup's opening animation, whose end event shows the "touch" hint and lets a tap through
		finish.popupNewTroop.touchObj = Make.Obj("touchObj", finish.popupNewTroop.gameObject);
		finish.popupNewTroop.touchObj.SetActive(false);
		TweenScale opening = finish.popupNewTroop.gameObject.AddComponent<TweenScale>();
		opening.from = Vector3.zero;
		opening.onFinished.Add(new EventDelegate(finish.popupNewTroop, "OnFinish"));
		finish.popupNewTroop.gameObject.SetActive(false);
		finish.star01 = Make.Obj("star01", game.popupWin);
		finish.star02 = Make.Obj("star02", game.popupWin);
		finish.star03 = Make.Obj("star03", game.popupWin);
		finish.star01.SetActive(false);
		finish.star02.SetActive(false);
		finish.star03.SetActive(false);
		finish.txtInfoTouch = Make.Obj("txtInfoTouch", game.popupWin);
		finish.txtInfoTouch.SetActive(false);
		game.popupLose = Make.Obj("_PopupLose", game.uiRootPopup);
		game.popupLose.AddComponent<PopupLose>();
		Make.Obj("Icon", game.popupLose);
		game.popupPauseGame = Make.Obj("_PopupPauseGame", game.uiRootPopup);
		TweenScale pauseTween = game.popupPauseGame.AddComponent<TweenScale>();
		pauseTween.enabled = false;
		PopupPauseGame popupPause = game.popupPauseGame.AddComponent<PopupPauseGame>();
		Make.Button("btnPlay", popupPause.gameObject, popupPause, "OnClickPlay");
		Make.Button("btnMenu", popupPause.gameObject, popupPause, "OnClickMenu");
		Make.Button("btnRestart", popupPause.gameObject, popupPause, "OnClickRestart");
		popupPause.btnMusic = Make.Button("btnMusic", popupPause.gameObject, popupPause, "OnClickMusic").gameObject.AddComponent<UISprite>();
		popupPause.btnSound = Make.Button("btnSound", popupPause.gameObject, popupPause, "OnClickSound").gameObject.AddComponent<UISprite>();
		game.popupWin.SetActive(false);
		game.popupLose.SetActive(false);
		game.popupPauseGame.SetActive(false);
		game.uiRootPopup.SetActive(false);
		return root;
	}

	static GameObject Pool(string name, GameObject parent)
	{
		GameObject go = Make.Obj(name, parent);
		go.AddComponent<SpawnPool>().poolName = name;
		return go;
	}

	/// <summary>
	/// A castle: tagged, on its side's layer (where the other side's range lines find it), with a
	/// collider as tall as the five lanes.
	/// </summary>
	static Castle Castle(string name, CastleType type, string tag, string layer, GameObject matrix)
	{
		GameObject go = Make.Obj(name, matrix, tag);
		go.layer = LayerMask.NameToLayer(layer);
		go.transform.localPosition = new Vector3(0, -Constants.TILE_HEIGHT / 2, 0);
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(Constants.TILE_WIDTH, Constants.TILE_HEIGHT * 5);
		Castle castle = go.AddComponent<Castle>();
		castle.castleType = type;
		castle.progressHp = Make.HpBar("progressHp", go);
		return castle;
	}

	/// <summary>
	/// A mine slot (ConfigGame.mines: 0 food, 1 gold) with the mine it builds.
	/// </summary>
	static MineClickHandler MineSlot(string name, MineType type, ButtonMineGroupManager buttons, GameObject holder)
	{
		GameObject go = Make.Obj(name, holder);
		go.AddComponent<tk2dSprite>();
		go.AddComponent<Renderer>();
		go.AddComponent<BoxCollider>();
		MineClickHandler slot = go.AddComponent<MineClickHandler>();
		slot.groupButton = buttons;

		GameObject mineObj = Make.Obj(name + "_mine", holder, "PriraRio-Mines");
		mineObj.layer = LayerMask.NameToLayer("PriraRio-Mines");
		mineObj.AddComponent<tk2dSprite>();
		mineObj.AddComponent<BoxCollider2D>();
		MineAI mine = mineObj.AddComponent<MineAI>();
		mine.mineName = name;
		mine.type = type;
		mine.hpStoneAge = 200;
		mine.hpToolAge = 300;
		mine.hpBronzeAge = 400;
		mine.hpIronAge = 500;
		mine.timeDelay = 5;
		mine.timeUpgrade = 5;
		mine.cost = new Cost(0, 50);
		mine.progressBar = Make.ProgressBar("progressBar", mineObj);
		mine.progressHp = Make.HpBar("progressHp", mineObj);
		mine.mineUpgrades = new List<MineUpgrade>();
		for (int i = 1; i <= 4; i++) {
			MineUpgrade upgrade = new MineUpgrade();
			upgrade.yieldCreate = 2 * i;
			upgrade.cost = new Cost(0, 50 * i);
			mine.mineUpgrades.Add(upgrade);
		}
		slot.mineAI = mine;
		// not built yet: the field points at the mine prefab, not at a blank mine in the slot
		slot.mineSpawn = mine;
		return slot;
	}

	static AgeIconHandler AgeButton(GameObject parent)
	{
		tk2dButton button = Make.TkButton("_ButtonAge", parent);
		AgeIconHandler age = button.gameObject.AddComponent<AgeIconHandler>();
		age.progressBar = Make.ProgressBar("progressBar", button.gameObject);
		return age;
	}

	/// <summary>
	/// A spell button with the spell prefab it casts and its cooldown of 10 s.
	/// </summary>
	static void Magic(string name, MagicType type, GameObject parent, GameObject holder)
	{
		GameObject go = Make.Obj(name, parent);
		go.AddComponent<BoxCollider>();
		Make.Obj("_Timer", go);
		MagicEffectHandler handler = go.AddComponent<MagicEffectHandler>();
		handler.time = 10;
		handler.progressBar = Make.ProgressBar("progressBar", go);
		handler.magic = Make.Add<Magic>(name + "_magic", holder);
		handler.magic.magicType = type;
	}

	/// <summary>
	/// A counting label of the end popups.
	/// </summary>
	static NumberWheel NumberLabel(string name, GameObject parent)
	{
		GameObject go = Make.Obj(name, parent);
		go.AddComponent<UILabel>();
		return go.AddComponent<NumberWheel>();
	}
}
