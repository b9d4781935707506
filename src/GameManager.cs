/*
 * Runs one battle scene as a lazily found singleton. Awake loads the level data, either the online
 * level or the file for the saved level number, resets static map state, gathers the tagged
 * spawners and icon slots, builds the map matrices, places the enemy side and sets up the game
 * mode. StartGame then starts the timer and branches into replay, online fight or normal play.
 * Normal play places the mines, starts the spawners and keeps gold, food, gems and coins in step
 * with their labels. The quick-fight helpers place mines for both sides and keep the enemy mines
 * so they can be found later by grid cell.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PriraDor;
using JsonFx;
using Holoville.HOTween;

public class GameManager : HeroesBase {
	
	private static GameManager instance;
	public tk2dTextMesh goldText;
	public tk2dTextMesh foodText;
	public Spawner spawnMain;
	public AreaDangerHandler areaDanger;
	public Transform matrix;
	public GameObject block;
	public GameObject mineGroupButton;
	public GameObject parentAnchor;
	public Transform bulletPool;
	public Transform explosionPool;
	public Transform troopPool;
	public Transform IconPool;
	public Transform obsMinesPool;
	public tk2dTextMesh txtGems;
	public tk2dTextMesh txtCoins;
	public GameObject appear;
	public MapScrollHandler mapHandler;
	public AgeIconHandler ageIconHandle;
	public GameObject popupWin;
	public GameObject popupLose;
	public GameObject popupPauseGame;
	public GameObject uiRootPopup;
	public Castle castleTroop;
	public Castle castleEnemy;
	public tk2dTextMesh txtTimer;

	private Vector3 minePos;
	[HideInInspector] public int currentLevel;
	[HideInInspector] public GameObject[] troopSpawns;
	private List<MineClickHandler> goldMineList = new List<MineClickHandler>();
	private List<MineClickHandler> foodMineList = new List<MineClickHandler>();
	public Transform pointEffect;
	public PerlinShake shake;
	public Transform focus;
	public GameObject prefIconHandler;

	[HideInInspector] public int coinUseInGame;
	[HideInInspector] public int gemUseInGame;

	Vector3 posMine;


	public GameObject areaPref;
	public Transform selectArea;
	[HideInInspector] public bool isShowGameOver;

	public static GameManager GetInstance {
		get 
		{
			// Searches the scene on first use and caches the result; while no GameManager exists
			// the search repeats and null is returned.
			if (instance == null)
				instance = GameObject.FindObjectOfType <GameManager> ();
			return instance;
		}
	}

	/// <summary>
	/// Float, so fractional amounts passed to UpdateCost add up; UpdateCost shows the value
	/// rounded.
	/// </summary>
	public float goldMine { get; set;}

	public float foodMine { get; set;}

	public int totalGems { get; set; }

	public int totalCoins { get; set; }

	public int age { get; set; }

	public int gameTimer { get; set; }

	// Troop Icon Items
	public GameObject[] troopItems { get; set; }

	public AutoModeManager autoModeManager {get; set;}

	void LoadLevel ()
	{
		Time.timeScale = 1;
		currentLevel = GameSharePref.GetCurrentLevel ();
		if (BattleFight.IsFightOnline) {
			this.levelData = LevelLoader.ParserDataFromTxtFile<LevelData>("level_online");
		} else {
			// The level number is appended to the resource name, so level 7 reads "level7".
			this.levelData = LevelLoader.ParserDataFromTxtFile <LevelData> ("level"+currentLevel);
		}

	}

	public override void Awake ()
	{
		// Must come first, because later steps in Awake read levelData (startAge, mapWidth,
		// autoMode).
		LoadLevel ();

		base.Awake ();
		// Static fields outlive a scene load, so the spawner list, the MapUtils map and the drag
		// flag are cleared here before being rebuilt below.
		ResetGame ();
		// Sorted by name so that slot order is stable; FindGameObjectsWithTag returns objects in
		// no fixed order.
		troopItems = GameObject.FindGameObjectsWithTag ("PriraRio-Troop-Items").OrderBy (d => d.name).ToArray ();
		troopSpawns = GameObject.FindGameObjectsWithTag ("PriraRio-Spawner-Troops");
		// Utils.spawns gets these spawners sorted by name, while troopSpawns keeps the unsorted
		// array that AddParentMine scans.
		Utils.spawns = GameObject.FindGameObjectsWithTag ("PriraRio-Spawner-Troops").OrderBy (d => d.name).ToArray ();
		age = levelData.startAge;

		if (BattleFight.IsFightOnline) {
			// In an online fight the shared map width replaces the file's value before MapUtils
			// builds the matrices.
			GameManager.GetInstance.levelData.mapWidth = BattleUtils.mapWidth;
		}

		MapUtils.GetMapMatrix ();
		MapUtils.GetMapItemTroopMatrix ();
		MapUtils.GetMapItemBetweenCastleMatrix ();

		SetPositionSpawnEnemy ();
		if (BattleFight.IsPlayHistory) {
			// config troop + enemy
			BattleFight.GetInstance.ConfigHistoryMode ();
		} else if (BattleFight.IsFightOnline) {
			// config fight with real player
			BattleFight.GetInstance.InitFight ();
		}

		ConfigGameMode (levelData.autoMode);
		SpawnAreaTroop ();

		// autoModeManager is set only in auto mode, and LoadConfigMap's null check on it decides
		// whether auto mode starts.
		if (IsAutoMode ()) {
			autoModeManager = this.GetComponent<AutoModeManager> ();
		}

		HOTween.Init (true, true, true);
	}

	void Start ()
	{
		SoundTrackManager.GetInstance.PlayMusic ();
	}


	public void StartGame ()
	{
		// set timer
		StartCoroutine (TimerUtils.TimerHandle (1, true, action => {
			// Each firing of the callback adds one to gameTimer. The coroutine runs on this
			// component, so ResetGame's StopAllCoroutines also stops it.
			gameTimer++;
			txtTimer.text = gameTimer.ToString ();
		}));

		if (BattleFight.IsPlayHistory) {
			// play history
			BattleFight.GetInstance.SpawnHistory ();
		} else if (BattleFight.IsFightOnline) {
			// fight online

			BattleHistoryFight.Instance.ResetVariable ();
			BattleFight.GetInstance.StartEnemySpawn ();
			BattleFight.GetInstance.StartTroopAuto ();
			BattleFight.GetInstance.StartTroopSpawn ();
			PopupBuyTroop.GetInstance.UpdateTimerWithQuickFight ();
		} else {
			// normal build
			LoadConfigMap ();
			// Must follow LoadConfigMap, which resets gold and food to the level's values; the
			// resource-bonus item is then added on top.
			LoadInfoGoldAndMine ();
			totalGems = GameSharePref.GetCurrentGems ();
			totalCoins = GameSharePref.GetCurrentCoins ();

			txtGems.text = totalGems.ToString ();
			txtCoins.text = totalCoins.ToString ();

			TutorialGameManager.ShowTutorial ();

			// send start level
			Utils.SendStartLevel (currentLevel, totalGems, totalCoins);

			// While tutorial 7 is not passed, level 7 forces the gem total to 10 in memory and on
			// the label only. Nothing is saved here, and the start event above has already sent
			// the saved totals.
			if (!TutorialGameManager.GetPassTutorial (7) && currentLevel == 7) {
				totalGems = 10;
				txtGems.text = totalGems.ToString ();
			}

			PopupBuyTroop.GetInstance.UpdateTimerWithQuickFight ();
		}
	}
	// Loads the config map.
	public void LoadConfigMap ()
	{
		// Any earlier amounts are discarded.
		goldMine = levelData.initGold;
		foodMine = levelData.initFood;
		// init gold and wood mines
		if (!IsAutoMode ()) {
			// Reached only outside auto mode. mines[1] is used as the gold mine and mines[0] as
			// the food mine.
			if (levelData.goldPos != null) {
				foreach (var item in levelData.goldPos) {
					Vector3 pos = Utils.GetPositionInMap (item.col, item.row);

					BaseGameObject mineObj = (BaseGameObject)Instantiate (ConfigGame.GetInstance.mines [1], pos, transform.rotation);

					mineObj.transform.parent = matrix;
					// Instantiate took pos as a world position, so it is set again as a local
					// position after the mine is parented to matrix.
					mineObj.transform.localPosition = pos;
					AddParentMine (mineObj, pos);
					// The sprite name ends with the map id, so map 2 gives "gold_mines_area2".
					mineObj.GetComponent <tk2dSprite> ().SetSprite ("gold_mines_area" + GetMapIdByLevel ());
					var mineSys = mineObj.GetComponent<MineClickHandler> ();
					// QUICK FIGHT :: spawn mine
					if (GetInstance.IsQuickFight ()) {
						// In quick fight each mine starts spawning as soon as it is placed.
						mineSys.StartSpawnMine (true);
					}
				}
			}

			if (levelData.foodPos != null) {
				foreach (var item in levelData.foodPos) {
					Vector3 pos = Utils.GetPositionInMap (item.col, item.row);
					BaseGameObject mineObj = (BaseGameObject)Instantiate (ConfigGame.GetInstance.mines [0], pos, transform.rotation);
					mineObj.transform.parent = matrix;
					mineObj.transform.localPosition = pos;
					AddParentMine (mineObj, pos);
					mineObj.GetComponent <tk2dSprite> ().SetSprite ("food_mines_area" + GetMapIdByLevel ());

					var mineSys = mineObj.GetComponent<MineClickHandler> ();
					if (GetInstance.IsQuickFight ()) {
						mineSys.StartSpawnMine (true);
					}
				}
			}
		}
			

		// auto mode
		if (autoModeManager != null) {
			autoModeManager.StartAutoMode ();
		}

		LevelData.Enemy[] enemies = Utils.CheckSpawnerInRow (levelData.enemies);
		Spawner.GetInstance.StartSpawnerEnemy (enemies);
		LevelData.Troop[] troops = Utils.CheckSpawnerInRow (levelData.troops);
		if (levelData.troops != null) {
			Spawner.GetInstance.StartSpawnerTroop (troops);
		}
		Spawner.GetInstance.StartSpawnerHiddenObject (levelData.hiddenObjects);
		// Three quarters of the map's width and half a tile down; a 20-tile map puts the danger
		// area 15 tile widths along.
		areaDanger.transform.localPosition = new Vector3 (levelData.mapWidth * Constants.TILE_WIDTH * 3 / 4, -Constants.TILE_HEIGHT / 2, 0); 
		Spawner.GetInstance.StartSpawnAlertTraces (levelData.alertTraces);

		if (levelData.fixedObjects != null && levelData.fixedObjects.Length > 0) {
			foreach (var item in levelData.fixedObjects) {
				// Get gameobject spawn from row
				GameObject goSpawn = Utils.GetSpawnByRow (item.gridPos.row);
				// get obstacle 
				Obstacle obs = ConfigGame.GetInstance.obsMap.SingleOrDefault (d => {
                    return d.name.Equals (item.name);
                });
				// spawn new obstacle
				Transform newObj = PoolUtils.Spawn ("ObsAndMines", obs.transform, goSpawn.transform.position, Quaternion.identity, goSpawn.transform);
				Obstacle newObs = newObj.GetComponent <Obstacle> ();
				Vector3 posCol = Utils.GetPositionFromSpawnTroop (goSpawn.transform.parent.gameObject, item.gridPos.col, item.gridPos.row);
				// Only x comes from the column; y and z are zeroed so the obstacle stays level
				// with its row's spawner.
				newObs.transform.localPosition = new Vector3 (posCol.x, 0, 0);
				// Config obstacle
				newObs.ConfigObstacle (item);
			}
		}
	}

	/// <summary>
	/// Gives the mine the name of the troop spawner in the same row by comparing rounded local y
	/// values, so 119.6 and 120.4 both match 120. The first match wins, and if nothing matches,
	/// parentName is left unchanged.
	/// </summary>
	void AddParentMine (BaseGameObject mine, Vector3 pos)
	{
		foreach (var item in troopSpawns) {
			if (Mathf.RoundToInt (item.transform.localPosition.y) == Mathf.RoundToInt (pos.y)) {
				mine.parentName = item.name;
				break;
			}
		}
	}

	// set poition for spawn-enemies
	public void SetPositionSpawnEnemy ()
	{
		// The rightmost x among the between-castle cells; Max throws if that list is empty.
		float findMargin = MapUtils.GetMapItemBetweenCastleMatrix ().Max (d => d.x);
		// castle enemy
		castleEnemy.transform.localPosition = new Vector3 (findMargin + Constants.TILE_WIDTH, castleEnemy.transform.localPosition.y);
		// set physition for list playable enemies
		foreach (var item in GameObject.FindGameObjectsWithTag ("PriraRio-Spawner-Enemies")) {
			item.transform.localPosition = new Vector3 (findMargin + (Constants.TILE_WIDTH * 2), item.transform.localPosition.y, item.transform.localPosition.z);
		}
	}

	public void LoadInfoGoldAndMine ()
	{
		// In auto mode there is no resource bonus and no label update.
		if (IsAutoMode ())
			return;
		// check gold and wood mine
		GameItemManager.GetInstance.StartWithIncreaseGoldAndFood ();
		// Shows the totals after the bonus without rounding.
		goldText.text = goldMine.ToString ();
		foodText.text = foodMine.ToString ();
	}
	// UPGRADE: age mode
	public void UpgradeAge (int age)
	{
		// Icons of the old age go back to the pool, PopupBuyTroop loads those of the new age, and
		// every tagged mine that has a MineAI upgrades itself.
		this.age = age;
		Cost cost = GetCostByAge (age);

		// CLEAR OLD ICON
		for (int i = 0; i < troopItems.Length; i++) {
			// Returns every current icon to the pool before the icons for the new age are loaded;
			// the children are listed first, since the pool takes each one off this parent.
			foreach (Transform child in troopItems[i].transform.Cast<Transform> ().ToList ()) {
				PoolUtils.DeSpawn ("Icons", child, IconPool);
			}
		}

		// items
		PopupBuyTroop.GetInstance.LoadItemTroop (age);

		//upgrade mine
		foreach (var item in GameObject.FindGameObjectsWithTag ("PriraRio-Mines")) {
			// Tagged objects without a MineAI are skipped.
			if (item.GetComponent (typeof(MineAI))) {
				item.GetComponent<MineAI> ().UpgradeMineByAge ();
			}
		}

		PopupBuyTroop.GetInstance.UpdateTimerWithQuickFight ();
	}

	public void UpdateCost (float gold, float food)
	{
		// Ignored in auto mode. Negative arguments subtract, and unlike gems and coins these
		// totals are not clamped at zero.
		if (IsAutoMode ())
			return;
		
		goldMine += gold;
		foodMine += food;

		// Labels show whole numbers, so 12.7 gold shows as 13.
		goldText.text = Mathf.RoundToInt (goldMine).ToString ();
		foodText.text = Mathf.RoundToInt (foodMine).ToString ();
	}

	public void UpdateGems (int gems)
	{
		// Starts from the saved gem count rather than totalGems and leaves totalGems unchanged; a
		// saved 5 with gems of -8 clamps to 0, which is shown and saved.
		int currentGems = GameSharePref.GetCurrentGems ();
		currentGems += gems;
		if (currentGems <= 0)
			currentGems = 0;

		txtGems.text = currentGems.ToString ();
		GameSharePref.SaveCurrentGem (currentGems);


	}

	public void UpdateCoins (int coins)
	{
 		// Works on the in-memory totalCoins, clamps at zero and then saves, so 30 coins plus -50
 		// gives 0.
 		totalCoins += coins;
		if (totalCoins <= 0)
			totalCoins = 0;
		txtCoins.text = totalCoins.ToString ();

		GameSharePref.SaveCurrentCoins (totalCoins);
	}

	public void ShowGrid (Vector3 pos, GameObject parent)
	{
		GameObject grid = (GameObject)Instantiate (ConfigGame.GetInstance.gridPoint, Vector3.zero, transform.rotation);
		grid.transform.parent = parent.transform;
		grid.transform.localPosition = pos;

		float _scale = 70;
		grid.transform.localScale = new Vector3 (_scale, _scale, _scale);

	}

	public void HideButtonGroup ()
	{
		// Keeps the group's x, moves it to the fixed y in Constants.MINE_GROUP_POSITION, then
		// hides the troop panel.
		posMine.x = mineGroupButton.transform.localPosition.x;
		posMine.y = Constants.MINE_GROUP_POSITION;
		mineGroupButton.transform.localPosition = posMine;
		PanelBuyTroop.GetInstance.Hide ();
	}

	public void ResetGame ()
	{
		// Stop All
		StopAllCoroutines ();
		// StopAllCoroutines above also ends the game timer started in StartGame.
		TroopIconHandler.isDragIcon = false;
		Utils.spawns = null;
		MapUtils.ClearMap ();
	}

	public bool IsShowBlock ()
	{
		return block.activeSelf;
	}

	public void ShowBlock ()
	{
		Debug.Log ("show");
		block.SetActive (true);
	}

	public void HideBlock ()
	{
		Debug.Log ("hide");
		block.SetActive (false);
	}

	public void ShowAppear (Vector3 position)
	{
		// Stopping the coroutine by name before restarting it means repeated calls restart the
		// hide delay instead of piling up hides. The string form works here because the coroutine
		// is also started by name.
		this.StopCoroutine ("HideAppear");
		appear.SetActive (true);
		appear.transform.position = position;

		StartCoroutine ("HideAppear");
	}

	IEnumerator HideAppear ()
	{
		// About 0.58 seconds (0.35 × 5 / 3).
		yield return new WaitForSeconds (0.35f * 5 / 3);
		appear.SetActive (false);
	}

	// borderline
	public void SpawnAreaTroop ()
	{
		// One marker per troop-area cell, all placed under selectArea, which stays hidden until
		// ShowAreaPutTroop.
		List<Vector3> matrix = MapUtils.GetMapItemTroopMatrix();
		foreach (var item in matrix) {
			GameObject newObj = (GameObject)Instantiate (areaPref, Vector3.zero, transform.rotation);
			newObj.transform.parent = selectArea;
			newObj.transform.localPosition = item;
		}

		selectArea.gameObject.SetActive (false);

	}

	public void ShowAreaPutTroop ()
	{
		selectArea.gameObject.SetActive (true);
	}

	public void HideAreaPutTroop ()
	{
		selectArea.gameObject.SetActive (false);
	}

	void Update ()
	{
		if (Input.GetKeyDown (KeyCode.Escape)) {
			// Escape opens the pause popup unless the game-over screen is showing or a tutorial is
			// running.
			if (isShowGameOver || TutorialGameManager.isRun)
				return; 
			
			ShowPoupPause ();
		}
	}

	public void ShowPoupPause ()
	{
		SoundTrackManager.GetInstance.PLayButtonClick ();
		GetInstance.uiRootPopup.SetActive (true);
		GetInstance.popupPauseGame.SetActive (true);
		PopupPauseGame.GetInstance.Show ();
	}

	public void OnUpgradeReport (string title, string message, bool mustUpgrage, string url)
	{
		// Only the message is shown; the title, the upgrade flag and the url are not used.
		NoticeServer.GetInstance.Show (message);
	}

	public void OnMessageReport (string title, string message)
	{
		NoticeServer.GetInstance.Show (message);
	}

	//////////////////////////////
	// QUICK FIGHT
	////////////////////////////// 

	public void SCSpawnMineInit (LevelData.GridPos[] goldPos, LevelData.GridPos[] foodPos, bool IsTroop)
	{
		// Both lists are emptied, so each call replaces the enemy mines that SCSpawnMineEnemy can
		// find.
		goldMineList.Clear ();
		foodMineList.Clear ();

		if (levelData.goldPos != null) {
			foreach (var item in goldPos) {
				// IsTroop chooses between the player-side and the enemy-side mapping from grid
				// cell to position.
				Vector3 pos = IsTroop ? Utils.GetPositionInMap (item.col, item.row) : Utils.GetPositionInMapFromEnemy (item.col, item.row);
				BaseGameObject mineObj = (BaseGameObject)Instantiate (ConfigGame.GetInstance.mines [1], pos, transform.rotation);
				mineObj.transform.parent = matrix;
				mineObj.transform.localPosition = pos;
				AddParentMine (mineObj, pos);
				mineObj.GetComponent <tk2dSprite> ().SetSprite ("gold_mines_area" + GetMapIdByLevel ());

				var mineSys = mineObj.GetComponent<MineClickHandler> ();
				// The cell is stored on the mine so that SCSpawnMineEnemy can look it up later.
				mineSys.row = item.row;
				mineSys.col = item.col;
				mineSys.SCSpawnMine (true, IsTroop);

				// Only enemy-side mines are kept for lookup.
				if (!IsTroop) {
					goldMineList.Add (mineSys);
				}
			}
		}

		if (levelData.foodPos != null) {
			foreach (var item in foodPos) {
				Vector3 pos = IsTroop ? Utils.GetPositionInMap (item.col, item.row) : Utils.GetPositionInMapFromEnemy (item.col, item.row);
				BaseGameObject mineObj = (BaseGameObject)Instantiate (ConfigGame.GetInstance.mines [0], pos, transform.rotation);
				mineObj.transform.parent = matrix;
				mineObj.transform.localPosition = pos;
				AddParentMine (mineObj, pos);
				mineObj.GetComponent <tk2dSprite> ().SetSprite ("food_mines_area" + GetMapIdByLevel ());

				var mineSys = mineObj.GetComponent<MineClickHandler> ();
				mineSys.row = item.row;
				mineSys.col = item.col;
				mineSys.SCSpawnMine (true, IsTroop);

				if (!IsTroop) {
					foodMineList.Add (mineSys);
				}
			}
		}
	}

	public void SCSpawnMineEnemy (int mineType, int row, int col)
	{
		// Any mine type other than the gold constant is treated as food.
		if (mineType == ClientConnection.MINE_TYPE_GOLD) {// gold mine
			// Looked up by grid cell. SingleOrDefault throws if two listed mines share a cell, and
			// a cell that is not listed is ignored.
			MineClickHandler mine = goldMineList.SingleOrDefault (d => {
				return d.row == row && d.col == col;
			});
			if (mine != null)
				mine.SCSpawnMine (false, false);
		} else {
			MineClickHandler mine = foodMineList.SingleOrDefault (d => {
				return d.row == row && d.col == col;
			});
			if (mine != null)
				mine.SCSpawnMine (false, false);
		}
	}

	public void BackToBattle ()
	{
		// Time.timeScale is global and outlives the scene, so it is reset before BattleScene
		// loads, along with the replay flag and BattleFight's coroutines.
		Time.timeScale = 1;
		BattleFight.IsPlayHistory = false;
		BattleFight.GetInstance.StopAllCoroutines ();

		Application.LoadLevel ("BattleScene");
	}

}
