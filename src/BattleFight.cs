/*
 * Turns each side's saved battle layout into a timed list of troop and age-upgrade actions, and
 * plays those lists back with coroutines. It also replays recorded fights and starts revenge
 * fights. MergeDataFight groups elements by age and asks SetTimerDeploy for per-troop times. It
 * adds upgrade actions for the player side only, then InitTroopBattle copies the result into
 * troopDeploys or enemieDeploys. The prefixs list and battleItemDict are scratch state reset on
 * each merge, so the player and enemy merges run one after the other without affecting each other.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BattleFight : MonoBehaviour
{
		/// <summary>
		/// Action codes kept in BattleTroopDeploy.action. A BUY_TROOP entry places the troop of its
		/// element; an UPGRADE_AGE entry is built from just an action code and a time.
		/// </summary>
		public const int BUY_TROOP = 0;
		public const int UPGRADE_AGE = 1;

		/// <summary>
		/// Per-age schedule for the side being merged, keyed 0 to 3 for element ages 1 to 4, and
		/// rebuilt on every MergeDataFight call.
		/// </summary>
		private Dictionary<int, List<BattleTroopDeploy>> battleItemDict = new Dictionary<int, List<BattleTroopDeploy>>();
		/// <summary>
		/// Prefixes already scheduled in the current merge. SetTimerDeploy counts repeats here to
		/// space out troops of one prefix, and the list carries over from one age to the next
		/// within a merge.
		/// </summary>
		private List<string> prefixs = new List<string>();

		private static BattleFight instance;
		private BattleHistoryData historyData;
		/// <summary>
		/// Set by StartHistory. While it is true, BattleHistoryFight stops recording placements and
		/// FinishAttack returns early.
		/// </summary>
		public static bool IsPlayHistory;

		/// <summary>
		/// Final schedules copied out by InitTroopBattle, with the player side in troopDeploys and
		/// the enemy side in enemieDeploys. Each list is kept when the other side is merged.
		/// </summary>
		private List<BattleTroopDeploy> troopDeploys = new List<BattleTroopDeploy>();
		private List<BattleTroopDeploy> enemieDeploys = new List<BattleTroopDeploy>();

		public bool IsAutoDeploy { get; set; }
		public static bool IsFightOnline = false;

		/// <summary>
		/// Creates a host object the first time it is read and keeps it across scene loads, so
		/// schedules built before LoadLevel are still there in the new scene.
		/// </summary>
		public static BattleFight GetInstance {
				get {
						if (instance == null) {
								GameObject gameObject = new GameObject ("[BattleFight]");
								gameObject.AddComponent<BattleFight> ();
								instance = gameObject.GetComponent<BattleFight> ();
								DontDestroyOnLoad (gameObject);
						}
						return instance;
				}
		}

		void Awake ()
		{
		}

		public void Init ()
		{
				IsFightOnline = true;
		}

		public static string oppName = string.Empty;

		/// <summary>
		/// Builds the timed schedule for one side. Each age starts when the previous one finishes:
		/// its latest deploy time, or the side's own timer for that age if later. Example: with
		/// GetTimerAge(0)=30 and age-1 deploys ending at 12, age 2 is based at 30 and the first
		/// upgrade fires at 30.5.
		/// </summary>
		public void MergeDataFight (bool IsEnemy)
		{
				this.prefixs.Clear ();
				this.battleItemDict.Clear ();

				BattleData battleData = !IsEnemy ? BattleUtils.GetInstance.GetBattleData () : BattleUtils.GetInstance.GetBattleDataEnemy ();
				Utils.UpdateBattleJsonOldVersion (battleData.elements);

				List<BattleData.Element> list = battleData.elements.ToList<BattleData.Element> ();

				List<BattleTroopDeploy> age1 = new List<BattleTroopDeploy> ();
				List<BattleTroopDeploy> age2 = new List<BattleTroopDeploy> ();
				List<BattleTroopDeploy> age3 = new List<BattleTroopDeploy> ();
				List<BattleTroopDeploy> age4 = new List<BattleTroopDeploy> ();

				// Only named, non-"lock" elements with age 1 to 4 are kept, each starting with a
				// zero time that SetTimerDeploy fills in. Anything else is dropped.
				foreach (BattleData.Element item in list) {
						if (!string.IsNullOrEmpty (item.name) && item.name != "lock" && (item.age - 1) == 0) {
								BattleItemTroop battleItemTroop = BattleConfig.GetInstance.GetBattleItemTroopByName (item.name);
								age1.Add (new BattleTroopDeploy (battleItemTroop, 0f, item));
						} else if (!string.IsNullOrEmpty (item.name) && item.name != "lock" && (item.age - 1) == 1) {
								BattleItemTroop battleItemTroop = BattleConfig.GetInstance.GetBattleItemTroopByName (item.name);
								age2.Add (new BattleTroopDeploy (battleItemTroop, 0f, item));
						} else if (!string.IsNullOrEmpty (item.name) && item.name != "lock" && (item.age - 1) == 2) {
								BattleItemTroop battleItemTroop = BattleConfig.GetInstance.GetBattleItemTroopByName (item.name);
								age3.Add (new BattleTroopDeploy (battleItemTroop, 0f, item));
						} else if (!string.IsNullOrEmpty (item.name) && item.name != "lock" && (item.age - 1) == 3) {
								BattleItemTroop battleItemTroop = BattleConfig.GetInstance.GetBattleItemTroopByName (item.name);
								age4.Add (new BattleTroopDeploy (battleItemTroop, 0f, item));
						}
				}

				battleItemDict.Add (0, age1);
				battleItemDict.Add (1, age2);
				battleItemDict.Add (2, age3);
				battleItemDict.Add (3, age4);

				List<BattleTroopDeploy> items0 = battleItemDict.SingleOrDefault (d => d.Key == 0).Value;
				float maxTimer0 = 0f;
				// The first age timer is an absolute end time; the timers of later ages are added
				// to the previous age's end.
				float ageTimer0 = !IsEnemy ? BattleUtils.GetInstance.GetTimerAge (0) : BattleUtils.GetInstance.GetTimerAgeEnemy (0);
				if (items0.Count > 0) {
						SetTimerDeploy (items0, new[]{0, 1, 2}, 0f, 0);
						maxTimer0 = items0.Max (d => d.timerDeploy);
						maxTimer0 = maxTimer0 <= ageTimer0 ? ageTimer0 : maxTimer0;
						if (!IsEnemy) {
								// Upgrade actions are added only for the player side. All three of
								// them, for the ends of ages 1 to 3, go into the age-0 list, each
								// 0.5 seconds after its age ends.
								BattleTroopDeploy battle = new BattleTroopDeploy (UPGRADE_AGE, maxTimer0 + 0.5f);
								items0.Add (battle);
						}
				} else {
						// With no troops in age 1, the age lasts exactly its timer.
						maxTimer0 = ageTimer0;

						if (!IsEnemy) {
								BattleTroopDeploy battle = new BattleTroopDeploy (UPGRADE_AGE, maxTimer0 + 0.5f);
								items0.Add (battle);
						}
				}

				List<BattleTroopDeploy> items1 = battleItemDict.SingleOrDefault (d => d.Key == 1).Value;
				float maxTimer1 = 0f;
				if (items1.Count > 0) {
						float ageTimer = !IsEnemy ? BattleUtils.GetInstance.GetTimerAge (1) : BattleUtils.GetInstance.GetTimerAgeEnemy (1);
						SetTimerDeploy (items1, new[]{3, 4, 5}, maxTimer0, 1);
						maxTimer1 = items1.Max (d => d.timerDeploy);
						// Example: maxTimer0 of 30, ageTimer of 20 and a last deploy at 41 give
						// maxTimer1 of 50 and an upgrade at 50.5.
						maxTimer1 = maxTimer1 < (maxTimer0 + ageTimer) ? (maxTimer0 + ageTimer) : maxTimer1;
						if (!IsEnemy) {
								BattleTroopDeploy battle = new BattleTroopDeploy (UPGRADE_AGE, maxTimer1 + 0.5f);
								items0.Add (battle);
						}
				} else {
						maxTimer1 = maxTimer0 + (!IsEnemy ? BattleUtils.GetInstance.GetTimerAge (1) : BattleUtils.GetInstance.GetTimerAgeEnemy (1));
						if (!IsEnemy) {
								BattleTroopDeploy battle = new BattleTroopDeploy (UPGRADE_AGE, maxTimer1 + 0.5f);
								items0.Add (battle);
						}
				}

				List<BattleTroopDeploy> items2 = battleItemDict.SingleOrDefault (d => d.Key == 2).Value;
				float maxTimer2 = 0f;
				if (items2.Count > 0) {
						float ageTimer = !IsEnemy ? BattleUtils.GetInstance.GetTimerAge (2) : BattleUtils.GetInstance.GetTimerAgeEnemy (2);
						SetTimerDeploy (items2, new[]{6, 7, 8}, maxTimer1, 2);
						maxTimer2 = items2.Max (d => d.timerDeploy);
						maxTimer2 = maxTimer2 < (maxTimer1 + ageTimer) ? (maxTimer1 + ageTimer) : maxTimer2;
						if (!IsEnemy) {
								BattleTroopDeploy battle = new BattleTroopDeploy (UPGRADE_AGE, maxTimer2 + 0.5f);
								items0.Add (battle);
						}
				} else {
						maxTimer2 = maxTimer1 + (!IsEnemy ? BattleUtils.GetInstance.GetTimerAge (2) : BattleUtils.GetInstance.GetTimerAgeEnemy (2));
						if (!IsEnemy) {
								BattleTroopDeploy battle = new BattleTroopDeploy (UPGRADE_AGE, maxTimer2 + 0.5f);
								items0.Add (battle);
						}
				}

				// The last age has no end time and no upgrade after it.
				List<BattleTroopDeploy> items3 = battleItemDict.SingleOrDefault (d => d.Key == 3).Value;

				if (items3.Count > 0) {
						SetTimerDeploy (items3, new[]{9, 10, 11}, maxTimer2, 3);
				}

				battleItemDict[0] = items0;
				battleItemDict[1] = items1;
				battleItemDict[2] = items2;
				battleItemDict[3] = items3;

				InitTroopBattle (IsEnemy);
		}

		/// <summary>
		/// Gives each troop of one age its deploy time: the age base plus its delay, times one more
		/// than the number of same-prefix troops scheduled before it in this merge. Example: base
		/// 30, delay 2 and three troops of one prefix give 32, 34 and 36. A fourth troop of that
		/// prefix in a later age with base 50 gets 58.
		/// </summary>
		public void SetTimerDeploy (List<BattleTroopDeploy> list, int[] cols, float maxTimer, int age)
		{
				List<BattleTroopDeploy> items = list.Where (d => d.element.age - 1 == age).ToList<BattleTroopDeploy> ();
				// The random order decides which element, and so which row and column, gets which
				// time slot among troops sharing a prefix.
				items = items.OrderBy (d => Guid.NewGuid ()).ToList<BattleTroopDeploy> ();

				if (items.Count == 0)
						return;

				for (int i = 0; i < items.Count; i++) {
						BattleTroopDeploy battle = items [i];
						if (prefixs.Contains (battle.battleItemTroop.troopAI.prefix)) {
								int numberOfSame = prefixs.Count (d => d == battle.battleItemTroop.troopAI.prefix);
								battle.timerDeploy = maxTimer + battle.battleItemTroop.troopAI.timeDelay * (numberOfSame + 1);
						} else {
								battle.timerDeploy = maxTimer + battle.battleItemTroop.troopAI.timeDelay;
						}
						prefixs.Add (battle.battleItemTroop.troopAI.prefix);
				}
		}

		/// <summary>
		/// Sets up a live fight from both sides' battle data. It turns auto mode on, takes both
		/// castle HPs from the current base HP, and places the danger area three quarters of the
		/// way across the map width.
		/// </summary>
		public void InitFight ()
		{
				GameManager.GetInstance.levelData.autoMode = 1;
				GameManager.GetInstance.levelData.enemyCastleHP = BattleUtils.GetInstance.GetBattleDataEnemy ().base_hp.current;
				GameManager.GetInstance.levelData.troopCastleHP = BattleUtils.GetInstance.GetBattleData ().base_hp.current;
				GameManager.GetInstance.areaDanger.transform.localPosition = new Vector3 (BattleUtils.mapWidth * Constants.TILE_WIDTH * 3 / 4, -Constants.TILE_HEIGHT / 2, 0f);
		}

		/// <summary>
		/// Flattens the four age lists, in dictionary order, into the side's stored deploy list,
		/// replacing whatever that side had before.
		/// </summary>
		private void InitTroopBattle (bool IsEnemy)
		{
				if (IsEnemy) {
						enemieDeploys.Clear ();
						foreach (var item in battleItemDict) {
								enemieDeploys.AddRange (item.Value);
						}

						foreach (var item in enemieDeploys) {
								Debug.Log (item.action + " || " + item.timerDeploy);
						}
				} else {
						troopDeploys.Clear ();
						foreach (var item in battleItemDict) {
								troopDeploys.AddRange (item.Value);
						}

						foreach (var item in troopDeploys) {
								Debug.Log (item.action + " || " + item.timerDeploy + " || " + (item.battleItemTroop != null ? item.battleItemTroop.troopAI.prefix : "age"));
						}
				}
		}

		/// <summary>
		/// Starts one coroutine per enemy entry, and each waits its own deploy time.
		/// </summary>
		public void StartEnemySpawn ()
		{
				foreach (var item in enemieDeploys) {
						StartCoroutine ("SpawnEnemies", item);
				}
		}

		/// <summary>
		/// Starts direct spawns for buy entries only. Setting IsAutoDeploy first makes
		/// SpawnTroopToIcon skip its own handling of buys.
		/// </summary>
		public void StartTroopAuto ()
		{
				IsAutoDeploy = true;
				foreach (var item in troopDeploys) {
						if (item != null && item.action == BUY_TROOP) {
								StartCoroutine ("SpawnTroops", item);
						}
				}
		}

		/// <summary>
		/// Stops the pending SpawnTroops coroutines that were started by name on this object.
		/// IsAutoDeploy stays set.
		/// </summary>
		public void StopTroopAuto ()
		{
				StopCoroutine ("SpawnTroops");
		}

		private IEnumerator SpawnEnemies (BattleTroopDeploy item)
		{
				yield return new WaitForSeconds (item.timerDeploy);
				// Enemy prefabs are named with the "_enm" suffix, and the deploy time is also
				// passed to the spawner.
				Spawner.GetInstance.SCSpawnEnemy (item.element.name + "_enm", item.element.row, item.element.column, item.timerDeploy);
		}

		private IEnumerator SpawnTroops (BattleTroopDeploy item)
		{
				yield return new WaitForSeconds (item.timerDeploy);
				Spawner.GetInstance.SCSpawnTroop (item.element.name, item.element.row, item.element.column, item.timerDeploy);
		}

		List<TroopIconHandler> troopIconList = new List<TroopIconHandler> ();

		/// <summary>
		/// Rebuilds the cached icon list from every object that carries the troop-icon tag.
		/// </summary>
		public void AddHouseList ()
		{
				troopIconList.Clear ();
				GameObject[] houses = GameObject.FindGameObjectsWithTag ("PriraRio-IconTroop");
				for (int i = 0; i < houses.Length; i++) {
						troopIconList.Add (houses [i].GetComponent<TroopIconHandler> ());
				}
		}

		/// <summary>
		/// Schedules every player entry, both buys and upgrades, through the icons rather than the
		/// spawner.
		/// </summary>
		public void StartTroopSpawn ()
		{
				AddHouseList ();
				foreach (var item in troopDeploys) {
						StartCoroutine (SpawnTroopToIcon (item));
				}
		}

		IEnumerator SpawnTroopToIcon (BattleTroopDeploy item)
		{
				yield return new WaitForSeconds (item.timerDeploy);
				if (item.action == BUY_TROOP) {
						// Buy entries do nothing while IsAutoDeploy is set, because StartTroopAuto
						// spawns them directly.
						if (!IsAutoDeploy) {
								// The first icon whose name starts with the element name is
								// taken; Utils.GetTroop is the fallback when none matches.
								TroopIconHandler troop = troopIconList.FirstOrDefault (d => d.troopAI.name.StartsWith (item.element.name));
								if (troop != null) {
										troop.AutoModeAddTroop ();
								} else {
										troop = Utils.GetTroop (item.element.name, troopIconList);
										if (troop != null) {
												troop.AutoModeAddTroop ();
										}
								}
						}
				} else if (item.action == UPGRADE_AGE) {
						// After the upgrade, the icon list is rebuilt so that later buys search
						// the icons present in the new age.
						AgeIconHandler.GetInstance.UpgradeAgeOnline (() => {
								AddHouseList ();
						});
				}
		}

		#region History Mode

		/// <summary>
		/// Must run before ConfigHistoryMode and SpawnHistory. It stops running schedules, parses
		/// the record, copies the map width and type into BattleUtils, and loads the game scene.
		/// </summary>
		public void StartHistory (string battleJson)
		{
				StopAllCoroutines ();
				Debug.Log (battleJson);
				historyData = LevelLoader.ParserDataFromJsonString<BattleHistoryData> (battleJson);
				IsPlayHistory = true;
				BattleUtils.mapWidth = historyData.map_width;
				BattleUtils.mapType = historyData.map_type;
				Application.LoadLevel ("MainGameScene");
		}

		/// <summary>
		/// Hides the drag bar, the age button and the finish-now button by moving them far below
		/// the view, then sets castle HPs from the record. The three objects must exist in the
		/// loaded scene.
		/// </summary>
		public void ConfigHistoryMode ()
		{
				GameObject itemDrag = GameObject.Find ("_ItemDragTroops");
				itemDrag.transform.position = new Vector3 (0f, -100f);

				GameObject ageButton = GameObject.Find ("_ButtonAge");
				ageButton.transform.position = new Vector3 (0f, -100f);

				GameObject finishNowButton = GameObject.Find ("_ButtonFinishNow");
				finishNowButton.transform.position = new Vector3 (0f, -100f);

				GameManager.GetInstance.levelData.autoMode = 1;
				GameManager.GetInstance.levelData.enemyCastleHP = historyData.castle_enemy_hp;
				GameManager.GetInstance.levelData.troopCastleHP = historyData.castle_troop_hp;

				// Show Home button
				PriraDor.UIUtils.LoadPrefab ("ButtonHome", true, false);

				GameManager.GetInstance.areaDanger.transform.localPosition = new Vector3 (BattleUtils.mapWidth * Constants.TILE_WIDTH * 3 / 4, -Constants.TILE_HEIGHT / 2, 0f);
		}

		/// <summary>
		/// Sides are swapped on playback. Recorded troops spawn as enemies with "_enm" added,
		/// recorded enemies spawn as troops with it removed, and each waits its recorded time.
		/// </summary>
		public void SpawnHistory ()
		{
				foreach (var item in historyData.troops) {
						string troopName = item.troopName + "_enm";
						StartCoroutine (SpawnEnemies (troopName, item.time, item.row, item.column));
				}

				foreach (var item in historyData.enemies) {
						string troopName = item.troopName.Replace ("_enm", string.Empty);
						StartCoroutine (SpawnTroops (troopName, item.time, item.row, item.column));
				}

				StartCoroutine ("CheckEndGame");
		}

		/// <summary>
		/// After the recorded end time, all coroutines stop. The end check then runs on the
		/// player's castle for a recorded win, or on the enemy's castle otherwise.
		/// </summary>
		IEnumerator CheckEndGame ()
		{
				yield return new WaitForSeconds (historyData.endTime);
				StopAllCoroutines ();
				Castle castle = GameObject.FindGameObjectWithTag (historyData.isWin == 1 ? "PriraRio-CastleTroop" : "PriraRio-CastleEnemy").GetComponent<Castle> ();
				castle.CheckEndGame ();
		}

		private IEnumerator SpawnEnemies (string name, float time, int row, int column)
		{
				yield return new WaitForSeconds (time);
				Spawner.GetInstance.SCSpawnEnemy (name, row, column);
		}

		private IEnumerator SpawnTroops (string name, float time, int row, int column)
		{
				yield return new WaitForSeconds (time);
				Spawner.GetInstance.SCSpawnTroop (name, row, column);
		}

		#endregion

		#region Revenge Mode

		/// <summary>
		/// The enemy JSON is stored before both merges. The player side is merged first, then the
		/// enemy side, each into its own stored list, and the game scene loads with both schedules
		/// ready.
		/// </summary>
		public void StartRevenge (string battleEnemyJson)
		{
				BattleUtils.battleEnemyJson = battleEnemyJson;

				MergeDataFight (false);
				MergeDataFight (true);

				Application.LoadLevel ("MainGameScene");
		}

		#endregion
}
