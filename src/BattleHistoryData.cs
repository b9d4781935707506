/*
 * Describes a fight record that can be saved as JSON and replayed, plus the rows of the history
 * list, and records placements during a live fight. BattleHistoryFight gathers each side's
 * placements through PutHistoryTroop. FinishAttack packs them with castle HPs, map settings, end
 * time and result into a BattleHistoryData, serializes it and sends it with the finish request.
 * BattleFight.IsPlayHistory turns recording and sending off during a replay.
 */
using System;
using System.Collections.Generic;

public class BattleHistoryData
{
		/// <summary>
		/// Placements timed in seconds from the start of the fight. On replay, BattleFight spawns
		/// each array as the opposite side.
		/// </summary>
		public HistoryTroop [] troops;
		public HistoryTroop [] enemies;
		public int castle_troop_hp;
		public int castle_enemy_hp;
		public int map_width;
		public int map_type;
		/// <summary>
		/// Seconds the replay waits before its end check. isWin is 1 for a win and 0 otherwise.
		/// </summary>
		public int endTime;
		public int isWin;

		public class HistoryTroop
		{
				public string troopName;
				public int row;
				public int column;
				public float time;
		}

		public class HistoryTroopTimeDie
		{
				public string id;
				public float time;
		}

		/// <summary>
		/// One row of the history list. Its battleId is sent back with replay and revenge requests.
		/// </summary>
		public class HistoryItem
		{
				public int battleId;
				public string time;
				public string oppName;
				public string oppFbId;
				public int oppMorale;
				public int oppPower;
				public int oppLevel;
				public int isWin;
				public int getMorale;
				public int getCoins;
		}
}

/// <summary>
/// Persistent singleton that collects the placements of the current fight until FinishAttack sends
/// or clears them.
/// </summary>
public class BattleHistoryFight : UnityEngine.MonoBehaviour
{
		public List<BattleHistoryData.HistoryTroop> historyTroopList = new List<BattleHistoryData.HistoryTroop> ();
		public List<BattleHistoryData.HistoryTroop> historyEnemyList = new List<BattleHistoryData.HistoryTroop> ();

		public static bool IsReplay;
		public static bool IsRevenge;

		static BattleHistoryFight instance;

		public static BattleHistoryFight Instance {
				get {
						if (instance == null) {
								UnityEngine.GameObject gameObject = new UnityEngine.GameObject ("[BattleHistoryFight]");
								gameObject.AddComponent<BattleHistoryFight> ();
								instance = gameObject.GetComponent<BattleHistoryFight> ();
								UnityEngine.Object.DontDestroyOnLoad (gameObject);
						}
						return instance;
				}
		}

		public string attackerJson { get; set; }
		public string defenderJson { get; set; }

		/// <summary>
		/// Ignored during replay, so playing a record does not add to the lists.
		/// </summary>
		public void PutHistoryTroop (BattleHistoryData.HistoryTroop troop, bool IsEnemy)
		{
				if (BattleFight.IsPlayHistory) {
						return;
				}

				if (IsEnemy) {
						historyEnemyList.Add (troop);
				} else {
						historyTroopList.Add (troop);
				}
		}

		/// <summary>
		/// Time scale is reset and BattleFight's coroutines stop before any early return. During
		/// replay nothing else happens, and a won revenge only adds the win coins and clears
		/// IsRevenge; both of these returns skip ResetVariable. A lost revenge only clears the
		/// lists.
		/// </summary>
		public void FinishAttack (bool IsWin, int reason)
		{
				UnityEngine.Time.timeScale = 1f;
				BattleFight.GetInstance.StopAllCoroutines ();

				if (BattleFight.IsPlayHistory) {
						return;
				}
				if (IsRevenge && IsWin) {
						GameSharePref.SaveCurrentCoins (GameSharePref.GetCurrentCoins () + BattleUtils.matchInfo.winCoins);
						IsRevenge = false;
						return;
				}

				if (!IsRevenge) {
						attackerJson = GameSharePref.GetTroopPowerJson ();
						defenderJson = BattleUtils.enemyInfo.powerJson;

						BattleHistoryData battleData = new BattleHistoryData ();
						battleData.enemies = historyEnemyList.ToArray ();
						battleData.troops = historyTroopList.ToArray ();
						battleData.castle_enemy_hp = BattleUtils.GetInstance.GetBattleDataEnemy ().base_hp.current;
						battleData.castle_troop_hp = BattleUtils.GetInstance.GetBattleData ().base_hp.current;
						battleData.map_width = BattleUtils.mapWidth;
						battleData.map_type = BattleUtils.mapType;
						battleData.endTime = GameManager.GetInstance.gameTimer;
						battleData.isWin = IsWin ? 1 : 0;

						string battleJson = LevelLoader.ExportDataString (battleData);

						// Coins are saved before Send, so the request carries the total with the
						// reward included.
						if (IsWin) { 
								GameSharePref.SaveCurrentCoins (GameSharePref.GetCurrentCoins () + BattleUtils.matchInfo.winCoins);
						}

						RenbeDor.ConnectionManager.Instance.Send (new CSEFinishFightReq (BattleUtils.enemyInfo.userId, GameSharePref.GetCurrentGems (), GameSharePref.GetCurrentCoins (), GameManager.GetInstance.gameTimer, IsWin ? 1 : 0, this.attackerJson, this.defenderJson, battleJson, IsReplay ? 1 : 0, reason));
				}

				ResetVariable ();

		}

		public void ResetVariable ()
		{
				historyEnemyList.Clear ();
				historyTroopList.Clear ();
		}
}
