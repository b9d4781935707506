/*
 * Builds a LevelData from parallel arrays of level settings, and saves or loads objects as JSON
 * through JsonFx. CreateLevel sets fixed and given values and places defence troops. It then sorts
 * built-in enemy tables by age and by the current level, and generates randomized timelines:
 * recruit traces with age-upgrade markers in auto mode, and either a timed enemy stream or
 * five-row enemy groups. The two Insert helpers share a caller-owned counter passed by ref, so
 * each block is written after the last. The JSON helpers work on files under the project's
 * Resources folder or on plain strings.
 */
using System;
using UnityEngine;
using System.IO;
using JsonFx.Json;

public class LevelLoader : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	#region fields
	/// <summary>
	/// The parallel arrays must line up. Each rows array needs cols and type arrays at least as
	/// long, alerttimes must cover alertTrace, gold and food rows must cover their cols, and taskId
	/// and taskData need two entries each. number_age_troops and troop_enemy_ratios are read at
	/// indices 0 to 3, so each needs at least four entries, and troop_age_spawtimes must be at
	/// least as long as number_age_troops.
	/// </summary>
	public static LevelData CreateLevel(int level, int startAge, int mode, float totaltime, int mapwidth, int maxGridDefenceRange
	                                    , string mapType, bool hasBoss ,bool enemyCanAutoProtectCastle ,int troopCastleHP, int enemyCastleHP
                                        , float timeReSpawnMin, float timeReSpawnMax, float timeAutoModeMin, float timeAutoModeMax
	                                    , string[] alertTrace, float[] alerttimes
	                                    ,int[] goldRows, int[] goldCols, int[] foodRows, int[] foodCols
	                                    ,int[] number_age_troops, float[] troop_age_spawtimes, float[] troop_enemy_ratios
	                                    ,int[] taskId, int[] taskData
	                                    ,int[] troopDefenceAge1Rows, int[] troopDefenceAge1Cols, int[] troopTypeAge1, float troopDefenceAge1Time
	                                    ,int[] troopDefenceAge2Rows, int[] troopDefenceAge2Cols, int[] troopTypeAge2, float troopDefenceAge2Time
	                                    ,int[] troopDefenceAge3Rows, int[] troopDefenceAge3Cols, int[] troopTypeAge3, float troopDefenceAge3Time
	                                    ,int[] troopDefenceAge4Rows, int[] troopDefenceAge4Cols, int[] troopTypeAge4, float troopDefenceAge4Time
	                                    ,int[] enemyDefenceAge1Rows, int[] enemyDefenceAge1Cols, int[] enemyTypeAge1, float enemyDefenceAge1Time
	                                    ,int[] enemyDefenceAge2Rows, int[] enemyDefenceAge2Cols, int[] enemyTypeAge2, float enemyDefenceAge2Time
	                                    ,int[] enemyDefenceAge3Rows, int[] enemyDefenceAge3Cols, int[] enemyTypeAge3, float enemyDefenceAge3Time
	                                    ,int[] enemyDefenceAge4Rows, int[] enemyDefenceAge4Cols, int[] enemyTypeAge4, float enemyDefenceAge4Time
	                                    ,int[] enemySeriesRows, int[] enemyGroupColIndexs, int[] enemyType, float[] enemyGroupSpawnTimes, float[] enemyGroupStartMoveTimes)
	{
		LevelData data = new LevelData();
		
		data.level = level;
		data.startAge = startAge;
		data.mapWidth = mapwidth;
		// For level 7 this gives "Level 7".
		data.levelName = "Level " + level;
		data.autoMode = mode;
		data.totalTime = totaltime;
		data.enemyCastleHP = enemyCastleHP;
		data.troopCastleHP = troopCastleHP;
		// Starting resources are fixed here and do not come from the arguments.
		data.initGold = 50;
		data.initFood = 100;
		data.initWood = 0;
		data.enemyCanAutoProtectCastle = enemyCanAutoProtectCastle;
		data.mapType = mapType;
		data.hasBoss = hasBoss;
		data.timeReSpawnMin = timeReSpawnMin;
		data.timeReSpawnMax = timeReSpawnMax;
		data.timeAutoModeMin = timeAutoModeMin;
		data.timeAutoModeMax = timeAutoModeMax;
		data.hiddenObjects = new LevelData.HiddenObject[0];
		data.winMode = "defence";
		data.bossName = string.Empty;
		data.description = string.Empty;
		
		// nhiem vu
		data.maxGridDefenceRange = maxGridDefenceRange;
		// Exactly two tasks are built, reading taskId and taskData at indices 0 and 1.
		data.tasks = new LevelData.StarData[2];
		for (int i = 0; i < data.tasks.Length; i++) {
			data.tasks[i] = new LevelData.StarData();
			data.tasks[i].id = taskId[i];
			data.tasks[i].data = taskData[i];
		}
		
		// Inserts Troops before showing the battle
		int troopCounterInList = 0;
		// Sized to the sum of all four age row counts. Each InsertDefenceTroop call advances
		// troopCounterInList by its row count, so the ages fill consecutive slots in age order.
		LevelData.Troop[] troops = new LevelData.Troop[troopDefenceAge1Rows.Length+troopDefenceAge2Rows.Length+troopDefenceAge3Rows.Length
		                                               +troopDefenceAge4Rows.Length];
		InsertDefenceTroop(troopDefenceAge1Rows,troopDefenceAge1Cols,troopTypeAge1,troopDefenceAge1Time,ref troopCounterInList,ref troops);
		InsertDefenceTroop(troopDefenceAge2Rows,troopDefenceAge2Cols,troopTypeAge2,troopDefenceAge2Time,ref troopCounterInList,ref troops);
		InsertDefenceTroop(troopDefenceAge3Rows,troopDefenceAge3Cols,troopTypeAge3,troopDefenceAge3Time,ref troopCounterInList,ref troops);
		InsertDefenceTroop(troopDefenceAge4Rows,troopDefenceAge4Cols,troopTypeAge4,troopDefenceAge4Time,ref troopCounterInList,ref troops);
		data.troops =troops;
		
		// These four tables are read by the same index: name, type code, age, and the lowest level
		// at which the entry appears. Keep their order aligned when adding entries.
		string[] enemyNames = {"enemy_clubman","enemy_axe_man"
			,"enemy_short_sword_man","enemy_long_sword_man","enemy_bow_man","enemy_imp_bow_man","enemy_comp_bow_man"
			,"enemy_horse_archer","enemy_calvary","enemy_sythe_chariot","enemy_rhino_archer","enemy_scout","enemy_chariot"
			,"enemy_scythe_chariot","enemy_ballista","enemy_small_wall","enemy_medium_wall","enemy_fortification"
			,"enemy_watch_tower","enemy_sentry_tower","enemy_guard_tower"
		};
		string[] enemyTypes = {"e_01","e_03","e_05","e_10","e_02","e_04","e_06","e_11","e_07","e_12","e_08","e_15"
			,"e_09","e_14","e_13","e_16","e_17","e_18","e_19","e_20","e_21"
		};
		int[] enemyAges = {1,2,3,4,1,2,3,4,3,4,4,4,3,4,4,2,3,4,2,3,4};
		int[] enemyLevels = {1,1,1,1,1,4,6,20,9,15,21,24,26,36,35,11,17,30,12,31,32};
		// watch enemies
		int appearEnemyCount = 0; 
		int enemyCountAge1 = 0; int enemyCountAge2 = 0; int enemyCountAge3 = 0; int enemyCountAge4 = 0; 
		// defence enemies
		int defenceCountAge1 = 0; int defenceCountAge2 = 0; int defenceCountAge3 = 0; int defenceCountAge4 = 0; 
		// This first pass only counts, so the per-age arrays below can be sized exactly; the
		// second pass fills them in the same order. Type codes e_16 to e_21 go to defence lists
		// and the rest to attack lists, and any age other than 1 to 3 is treated as age 4.
		for(int i = 0; i < enemyNames.Length; i++){
			if(enemyLevels[i] <= level){
				appearEnemyCount ++;
				if(enemyTypes[i] != "e_16" && enemyTypes[i] != "e_17" 
				   && enemyTypes[i] != "e_18" && enemyTypes[i] != "e_19" 
				   && enemyTypes[i] != "e_20" && enemyTypes[i] != "e_21")
				{
					if(enemyAges[i] == 1){
						enemyCountAge1 ++;
					}
					else if(enemyAges[i] == 2){
						enemyCountAge2 ++;
					}
					else if(enemyAges[i] == 3){
						enemyCountAge3 ++;
					}
					else{
						enemyCountAge4 ++;
					}
				} else {//defence towers
					if(enemyAges[i] == 1){
						defenceCountAge1 ++;
					}
					else if(enemyAges[i] == 2){
						defenceCountAge2 ++;
					}
					else if(enemyAges[i] == 3){
						defenceCountAge3 ++;
					}
					else{
						defenceCountAge4 ++;
					}
				}
			}
		}
		data.appearEnemies = new string[appearEnemyCount];
		
		string[] arrAge1 = new string[enemyCountAge1];
		string[] arrAge2 = new string[enemyCountAge2];
		string[] arrAge3 = new string[enemyCountAge3];
		string[] arrAge4 = new string[enemyCountAge4];
		
		int curAge1 = 0;
		int curAge2 = 0;
		int curAge3 = 0;
		int curAge4 = 0;
		
		// defence arr
		string[] defArrAge1 = new string[defenceCountAge1];
		string[] defArrAge2 = new string[defenceCountAge2];
		string[] defArrAge3 = new string[defenceCountAge3];
		string[] defArrAge4 = new string[defenceCountAge4];
		
		int defCurAge1 = 0;
		int defCurAge2 = 0;
		int defCurAge3 = 0;
		int defCurAge4 = 0;
		
		int appearIndex = 0;
		// At level 1 only the first five entries qualify, giving arrAge1 = [e_01, e_02], arrAge2 =
		// [e_03], arrAge3 = [e_05], arrAge4 = [e_10] and empty defence lists.
		for(int i = 0 ; i < enemyNames.Length; i++){
			if(enemyLevels[i] <= level){
				// appearEnemies receives display names, not type codes, in table order.
				data.appearEnemies[appearIndex] = enemyNames[i];
				if(enemyTypes[i] != "e_16" && enemyTypes[i] != "e_17" 
				   && enemyTypes[i] != "e_18" && enemyTypes[i] != "e_19" 
				   && enemyTypes[i] != "e_20" && enemyTypes[i] != "e_21")
				{
					if(enemyAges[i] == 1){
						arrAge1[curAge1] = enemyTypes[i];
						curAge1++;
					}
					else if(enemyAges[i] == 2){
						arrAge2[curAge2] = enemyTypes[i];
						curAge2++;
					}
					else if(enemyAges[i] == 3){
						arrAge3[curAge3] = enemyTypes[i];
						curAge3++;
					}
					else{
						arrAge4[curAge4] = enemyTypes[i];
						curAge4++;
					}
				} else {
					if(enemyAges[i] == 1){
						defArrAge1[defCurAge1] = enemyTypes[i];
						defCurAge1++;
					}
					else if(enemyAges[i] == 2){
						defArrAge2[defCurAge2] = enemyTypes[i];
						defCurAge2++;
					}
					else if(enemyAges[i] == 3){
						defArrAge3[defCurAge3] = enemyTypes[i];
						defCurAge3++;
					}
					else{
						defArrAge4[defCurAge4] = enemyTypes[i];
						defCurAge4++;
					}
				}
				appearIndex++;
			}
		}
				
		// hidden Objects
		data.hiddenObjects = new LevelData.HiddenObject[(0)];
		
		// alert traces
		data.alertTraces = new LevelData.AlertTrace[(alertTrace.Length)];
		// Each alert is paired with the time at the same index.
		for (int i = 0; i < alertTrace.Length; i++) {
			data.alertTraces[i] = new LevelData.AlertTrace();
			data.alertTraces[i].alert = alertTrace[i];
			data.alertTraces[i].time = alerttimes[i];
		}
		
		// gold positions
		LevelData.GridPos[] goldPosition = new LevelData.GridPos[goldCols.Length];
		for (int i = 0; i < goldCols.Length; i++) {
			LevelData.GridPos pos = new LevelData.GridPos();
			pos.row = goldRows[i];
			pos.col = goldCols[i];
			goldPosition[i] = pos;
		}
		data.goldPos = goldPosition;

		// food positions
		LevelData.GridPos[] foodPosition = new LevelData.GridPos[foodCols.Length];
		for (int i = 0; i < foodCols.Length; i++) {
			LevelData.GridPos pos = new LevelData.GridPos();
			pos.row = foodRows[i];
			pos.col = foodCols[i];
			foodPosition[i] = pos;
		}
		data.foodPos = foodPosition;
		
		// number of each enemies 
		int toAge2 = number_age_troops[0] + number_age_troops[1];
		int toAge3 = toAge2 + number_age_troops[2];
		int toAge4 = toAge3 + number_age_troops[3];
		
		#region create recruit traces
		// Recruit traces Watch
		if(mode == LevelConfig.MODE_AUTO){
			// Read by index together with troopAges and troopLevels; walls and towers are left out
			// of the recruit lists below.
			string[] troopNames = {"club_man","axe_man","short_sword_man","long_sword_man","bow_man"
				,"imp_bow_man","comp_bow_man","horse_archer","scout","calvary","heavy_calvary","a_chariot"
				,"scythe_chariot","chariot_archer","elephan_archer","hoplite","phalanx","stone_thrower","catapult"
				,"ballista","small_wall","medium_wall","fortification","watch_tower","sentry_tower","guard_tower"
			};
			
			int[] troopAges = {1,2,3,4,1,2,3,4,2,3,4,3,4,3,4,3,4,3,4,4,2,3,4,2,3,4};
			int[] troopLevels = {1,1,1,1,1,4,6,20,9,11,22,15,26,21,28,24,38,26,40,35,10,17,30,12,31,32};
			
			int troopCountAge1 = 0;
			int troopCountAge2 = 0;
			int troopCountAge3 = 0;
			int troopCountAge4 = 0;
			// Uses the same count-then-fill pattern as the enemy tables, keeping only troops that
			// are allowed at this level and are not walls or towers.
			for(int i = 0; i < troopNames.Length; i++){
				if(troopLevels[i] <= level){
					appearEnemyCount++;
					if(troopNames[i] != "small_wall" && troopNames[i] != "medium_wall"
					   && troopNames[i] != "fortification" && troopNames[i] != "watch_tower" 
					   && troopNames[i] != "sentry_tower" && troopNames[i] != "guard_tower")
					{
						if(troopAges[i] == 1){
							troopCountAge1 ++;
						}
						else if(troopAges[i] == 2){
							troopCountAge2 ++;
						}
						else if(troopAges[i] == 3){
							troopCountAge3 ++;
						}
						else{
							troopCountAge4 ++;
						}
					}
				}
			}
			
			string[] troopArrAge1 = new string[troopCountAge1];
			string[] troopArrAge2 = new string[troopCountAge2];
			string[] troopArrAge3 = new string[troopCountAge3];
			string[] troopArrAge4 = new string[troopCountAge4];
			
			int tcurAge1 = 0;
			int tcurAge2 = 0;
			int tcurAge3 = 0;
			int tcurAge4 = 0;
			
			for(int i = 0; i < troopNames.Length; i++)
			{
				if(troopLevels[i] <= level)
				{
					if(troopNames[i] != "small_wall" && troopNames[i] != "medium_wall" 
					   && troopNames[i] != "fortification" && troopNames[i] != "watch_tower" 
					   && troopNames[i] != "sentry_tower" && troopNames[i] != "guard_tower")
					{
						if(troopAges[i] == 1){
							troopArrAge1[tcurAge1] = troopNames[i];
							tcurAge1++;
						}
						else if(troopAges[i] == 2){
							troopArrAge2[tcurAge2] = troopNames[i];
							tcurAge2++;
						}
						else if(troopAges[i] == 3){
							troopArrAge3[tcurAge3] = troopNames[i];
							tcurAge3++;
						}
						else{
							troopArrAge4[tcurAge4] = troopNames[i];
							tcurAge4++;
						}
					}
				}
			}
			
			int number_units = 0;
			int ageMarks = 0;
			for (int age = 0; age < number_age_troops.Length; age++) {
				number_units += number_age_troops[age];
				// each later age that has troops is reached by one "age" marker of its own
				if (age > 0 && number_age_troops[age] > 0) {
					ageMarks ++;
				}
			}
			// With {3,2,0,1} there are 6 units and 2 markers (for ages 2 and 4), so 8 slots; an
			// age with no units gets no marker.
			LevelData.RecruitTrace[] recruitList = new LevelData.RecruitTrace[number_units + ageMarks];
			// Reused as the number of markers already written, which shifts every later unit one
			// slot to the right.
			ageMarks = 0;
			// Running time, advanced by the current age's spawn interval for each unit. With
			// intervals {10,8,...}, units 0-3 land at 10, 20, 30 and 38.
			float summaryTime = 0.0f;
			int currentAge = 1;
			// currentAge2 is the current unit's age and currentAge the last age seen; a difference
			// means an upgrade marker is due.
			int currentAge2 = 1;
			// Units are produced in age order, so the slots run from age 1 upward.
			for (int i = 0; i < number_units; i++) {
				LevelData.RecruitTrace recruitTrace = new LevelData.RecruitTrace();
				
				float avgTime = 0.0f;
				if (0 <= i && i < number_age_troops[0]) {
					avgTime = troop_age_spawtimes[0];
					summaryTime += troop_age_spawtimes[0];
					// Random.Range with ints excludes the upper bound, so any name in the age's
					// list can be picked.
					int index = UnityEngine.Random.Range(0,troopArrAge1.Length);
					recruitTrace.unitName = troopArrAge1[index];
				} else if (number_age_troops[0] <= i && i < toAge2) {
					currentAge2 = 2;
					avgTime = troop_age_spawtimes[1];
					summaryTime += troop_age_spawtimes[1];
					int index = UnityEngine.Random.Range(0,troopArrAge2.Length);
					recruitTrace.unitName = troopArrAge2[index];
				} else if (toAge2 <= i && i < toAge3) {
					currentAge2 = 3;
					avgTime = troop_age_spawtimes[2];
					summaryTime += troop_age_spawtimes[2];
					int index = UnityEngine.Random.Range(0,troopArrAge3.Length);
					recruitTrace.unitName = troopArrAge3[index];
				} else if (toAge3 <= i && i < toAge4) {
					currentAge2 = 4;
					avgTime = troop_age_spawtimes[3];
					summaryTime += troop_age_spawtimes[3];
					int index = UnityEngine.Random.Range(0,troopArrAge4.Length);
					recruitTrace.unitName = troopArrAge4[index];
				}
				
				// upgradeAge
				if (currentAge != currentAge2) {
					currentAge = currentAge2;
					
					LevelData.RecruitTrace age = new LevelData.RecruitTrace();
					age.time = summaryTime;
					age.action = 1;
					age.unitName = "age";
					
					recruitList[i + ageMarks] = age;
					ageMarks ++;
					
					recruitTrace.action = 0;
					recruitTrace.time = summaryTime;
				}
				else{
					// Other units are jittered around the running time: one time in three by up to
					// half an interval, otherwise by up to a third. At 20 with an interval of 10,
					// the range is 15-25 or about 16.7-23.3, so times need not come out sorted.
					recruitTrace.action = 0;
					if(UnityEngine.Random.Range(0,3) == 0){
						recruitTrace.time = UnityEngine.Random.Range(summaryTime-((avgTime)/2), summaryTime+((avgTime)/2));
					}
					else{
						recruitTrace.time = UnityEngine.Random.Range(summaryTime-((avgTime)/3), summaryTime+((avgTime)/3));
					}
				}
				recruitList[i + ageMarks] = recruitTrace;
			}
			data.recruitTraces = recruitList;
		}
		else{
			data.recruitTraces = new LevelData.RecruitTrace[0];
		}
		#endregion


		
		#region enemies and troop traces
		// enemies and troop traces of Defence and Follow ways
		int totalEnemy = 0;
		int[] number_age_enemy = new int[number_age_troops.Length];
		float[] enemy_age_spawn_times = new float[troop_age_spawtimes.Length];
		// For each age, the enemy count is the troop count times the ratio, truncated, and the
		// interval is divided by the ratio. For example, 4 troops every 10 s with ratio 1.5 give 6
		// enemies every 6.67 s. Ages past index 3 reuse the fourth ratio.
		for (int age = 0; age < number_age_troops.Length; age++) {
			int enemyTypeIndex = 0;
			if (age == 0) {
				enemyTypeIndex = 0;
			} else if (age == 1) {
				enemyTypeIndex = 1;
			} else if (age == 2) {
				enemyTypeIndex = 2;
			} else {
				enemyTypeIndex = 3;
			}
			enemy_age_spawn_times[age] = troop_age_spawtimes[age] / troop_enemy_ratios[enemyTypeIndex];
			number_age_enemy [age] = (int) (number_age_troops [age] * troop_enemy_ratios [enemyTypeIndex]);
			totalEnemy += number_age_enemy[age];
		}
		
		// Cumulative enemy index boundaries per age, built like toAge2 to toAge4.
		int toEnemyAge2 = number_age_enemy[0]+number_age_enemy[1];
		int toEnemyAge3 = toEnemyAge2 + number_age_enemy[2];
		int toEnemyAge4 = toEnemyAge3 + number_age_enemy[3];
		
		// Quick and auto modes get a timed enemy stream followed by the defence enemies, and the
		// array holds both.
		if (mode == LevelConfig.MODE_QUICK || mode == LevelConfig.MODE_AUTO) {
			LevelData.Enemy[] enemyList = new LevelData.Enemy[totalEnemy+enemyDefenceAge1Rows.Length+enemyDefenceAge2Rows.Length
			                                                  +enemyDefenceAge3Rows.Length+enemyDefenceAge4Rows.Length];
			float summaryTime = 0.0f;
			int enemyCounterInList = 0;
			
			for (int i = 0; i < totalEnemy; i++) {
				LevelData.Enemy enemyTrace = new LevelData.Enemy();
				
				float avgTime = 0.0f;
				if (0 <= i && i < number_age_enemy[0]) {
					avgTime = enemy_age_spawn_times[0];
					summaryTime += enemy_age_spawn_times[0];
					// Picks a random type code from the level-filtered attack list for the age.
					int index = arrAge1.Length > 0 ? UnityEngine.Random.Range(0,arrAge1.Length) : 0;
					enemyTrace.name = arrAge1[index];
				} else if (number_age_enemy[0] <= i && i < toEnemyAge2) {
					avgTime = enemy_age_spawn_times[1];
					summaryTime += enemy_age_spawn_times[1];
					int index = arrAge2.Length > 0 ? UnityEngine.Random.Range(0,arrAge2.Length) : 0;
					enemyTrace.name = arrAge2[index];
				} else if (toEnemyAge2 <= i && i < toEnemyAge3) {
					avgTime = enemy_age_spawn_times[2];
					summaryTime += enemy_age_spawn_times[2];
					int index = arrAge3.Length > 0 ? UnityEngine.Random.Range(0,arrAge3.Length) : 0;
					enemyTrace.name = arrAge3[index];
				} else if (toEnemyAge3 <= i && i < toEnemyAge4 ) {
					avgTime = enemy_age_spawn_times[3];
					summaryTime += enemy_age_spawn_times[3];
					int index = arrAge4.Length > 0 ? UnityEngine.Random.Range(0,arrAge4.Length) : 0;
					enemyTrace.name = arrAge4[index];
				}
				
				// Uses the same one-in-three jitter as the recruit traces, rounded to one decimal.
				if(UnityEngine.Random.Range(0,3) == 0){
					enemyTrace.spawnTime = (float)System.Math.Round(UnityEngine.Random.Range(summaryTime-(avgTime/2), summaryTime+(avgTime/2)),1);
				}
				else{
					enemyTrace.spawnTime = (float)System.Math.Round(UnityEngine.Random.Range(summaryTime-(avgTime/3), summaryTime+(avgTime/3)),1);
				}
				
				// Streamed enemies spawn at row 0, column 0 with no move traces.
				enemyTrace.traces = new LevelData.EnemyMoveTrace[0];
				LevelData.GridPos enemyPos = new LevelData.GridPos();
				enemyPos.row = 0;
				enemyPos.col = 0;
				enemyTrace.spawnPos = enemyPos;
				enemyList[enemyCounterInList] = enemyTrace;
				enemyCounterInList ++;
			}
			
			InsertDefenceEnemy(enemyDefenceAge1Rows
			                   ,enemyDefenceAge1Cols,enemyTypeAge1,enemyDefenceAge1Time
			                   ,ref enemyCounterInList,ref enemyList);
			InsertDefenceEnemy(enemyDefenceAge2Rows
			                   ,enemyDefenceAge2Cols,enemyTypeAge2,enemyDefenceAge2Time
			                   ,ref enemyCounterInList,ref enemyList);
			InsertDefenceEnemy(enemyDefenceAge3Rows
			                   ,enemyDefenceAge3Cols,enemyTypeAge3,enemyDefenceAge3Time
			                   ,ref enemyCounterInList,ref enemyList);
			InsertDefenceEnemy(enemyDefenceAge4Rows
			                   ,enemyDefenceAge4Cols,enemyTypeAge4,enemyDefenceAge4Time
			                   ,ref enemyCounterInList,ref enemyList);
			data.enemies = enemyList;
			
			// A zero respawn bound is derived from the stream's total time: 100 s gives a maximum
			// of 100 and a minimum of 60, three fifths of it.
			if(timeReSpawnMax == 0){
				data.timeReSpawnMax = (float)System.Math.Round(summaryTime,1);
			}
			if(timeReSpawnMin== 0){
				data.timeReSpawnMin = (float)System.Math.Round(((summaryTime*3)/5),1);
			}
		}
		else{
			int enemyCounterInList = 0;
			// Other modes place enemies in groups of five rows, one group per entry of
			// enemyGroupColIndexs, so two groups fill ten slots.
			LevelData.Enemy[] enemyList = new LevelData.Enemy[enemyGroupColIndexs.Length*5];
			// With no groups, the array stays empty.
			if(enemyGroupColIndexs.Length != 0){
				// currRow cycles from 1 to 5 across all groups, and each group has exactly five
				// enemies, so every group uses rows 1-5 in order. A non-empty enemySeriesRows
				// supplies the row for each step, so it needs at least five entries.
				int currRow = 1;
				for (int i = 0; i < enemyGroupColIndexs.Length; i++) {
					for(int j = 0; j < 5;j++){ // 5 dong
						LevelData.Enemy enemyTrace = new LevelData.Enemy();
						LevelData.GridPos gp = new LevelData.GridPos();
						
						enemyTrace.traces = new LevelData.EnemyMoveTrace[1];
						enemyTrace.traces[0] = new LevelData.EnemyMoveTrace();
						enemyTrace.spawnTime = enemyGroupSpawnTimes[i];
						// Walls and towers stand still (trace -1, -1) at the group's column. The
						// name comes from the defence list for the age bucket chosen by comparing
						// the group index i with the enemy age boundaries. It keeps the
						// placeholder if that list is empty or i falls past every boundary.
						if(enemyType[i] == LevelConfig.TYPE_WALL_TOWER){ // enemy la
							enemyTrace.name = "e_Wall_Tower_Name_Here";
							if (0 <= i && i < number_age_enemy[0]) {
								if(defArrAge1.Length > 0){
									int index = UnityEngine.Random.Range(0,defArrAge1.Length);
									enemyTrace.name = defArrAge1[index];
								}
							} else if (number_age_enemy[0] <= i && i < toEnemyAge2) {
								if(defArrAge2.Length > 0){
									int index = UnityEngine.Random.Range(0,defArrAge2.Length);
									enemyTrace.name = defArrAge2[index];
								}
							} else if (toEnemyAge2 <= i && i < toEnemyAge3) {
								if(defArrAge3.Length > 0){
									int index = UnityEngine.Random.Range(0,defArrAge3.Length);
									enemyTrace.name = defArrAge3[index];
								}
							} else if (toEnemyAge3 <= i && i < toEnemyAge4) {
								if(defArrAge4.Length > 0){
									int index = UnityEngine.Random.Range(0,defArrAge4.Length);
									enemyTrace.name = defArrAge4[index];
								}
							}
							enemyTrace.traces[0].time = -1;
							enemyTrace.traces[0].col = -1;
							if(enemySeriesRows.Length != 0){
								// Rows are stored negated, so row 3 becomes -3.
								gp.row = -enemySeriesRows[currRow - 1];
							}
							else{
								gp.row = -currRow;
							}
							gp.col = enemyGroupColIndexs [i];
							
							currRow ++;
							if(currRow == 6){
								currRow = 1;
							}
						}
						else{ // enemy la
							// Other enemies spawn at column 0 of their row and carry one move
							// trace to the group's column at the group's start-move time.
							enemyTrace.name = "e_Enemy_Name_Here";
							if (0 <= i && i < number_age_enemy[0]) {
								int index = arrAge1.Length > 0 ? UnityEngine.Random.Range(0,arrAge1.Length) : 0;
								enemyTrace.name = arrAge1[index];
							} else if (number_age_enemy[0] <= i && i < toEnemyAge2) {
								int index = arrAge2.Length > 0 ? UnityEngine.Random.Range(0,arrAge2.Length) : 0;
								enemyTrace.name = arrAge2[index];
							} else if (toEnemyAge2 <= i && i < toEnemyAge3) {
								int index = arrAge3.Length > 0 ? UnityEngine.Random.Range(0,arrAge3.Length) : 0;
								enemyTrace.name = arrAge3[index];
							} else if (toEnemyAge3 <= i && i < toEnemyAge4) {
								int index = arrAge4.Length > 0 ? UnityEngine.Random.Range(0,arrAge4.Length) : 0;
								enemyTrace.name = arrAge4[index];
							}
							enemyTrace.traces[0].time = -1;
							enemyTrace.traces[0].col = -1;
							if(enemySeriesRows.Length != 0){
								gp.row = -enemySeriesRows[currRow - 1];
							}
							else{
								gp.row = -currRow;
							}
							gp.col = enemyGroupColIndexs [i];
							
							// move
							enemyTrace.traces[0].time = enemyGroupStartMoveTimes[i];
							enemyTrace.traces[0].col = enemyGroupColIndexs [i];
							
							if(enemySeriesRows.Length != 0){
								gp.row = -enemySeriesRows[currRow - 1];
							}
							else{
								gp.row = -currRow;
							}
							gp.col = 0;
							
							currRow ++;
							if(currRow == 6){
								currRow = 1;
							}
						}
						
						enemyTrace.spawnPos = gp;
						enemyList[enemyCounterInList] = enemyTrace;
						enemyCounterInList ++;						
					}
				}
			}
			
			data.enemies = enemyList;

		}
		#endregion
		
		return data;
	}

    /// <summary>
    /// Appends one enemy per row entry at enemyIndex and leaves enemyIndex just past them, so the
    /// caller's array must have that many free slots. Walls and towers are placed at their row and
    /// column with no movement. Others spawn at column 0 of the row, with a trace whose column is
    /// the target and whose time is -1. All get the block's spawn time.
    /// </summary>
    public static void InsertDefenceEnemy(int[] enemyDefenceAgeRows, int[] enemyDefenceAgeCols, int[] type, float enemyDefenceAgeTime, ref int enemyIndex, ref LevelData.Enemy[] enemies)
    {
        if (enemyDefenceAgeRows.Length != 0)
        {
            for (int i = 0; i < enemyDefenceAgeRows.Length; i++)
            {
                LevelData.Enemy enemy = new LevelData.Enemy();
                LevelData.GridPos gp = new LevelData.GridPos();
                
                enemy.traces = new LevelData.EnemyMoveTrace[1];
                enemy.traces[0] = new LevelData.EnemyMoveTrace();
                enemy.spawnTime = enemyDefenceAgeTime;
                if (type[i] == LevelConfig.TYPE_WALL_TOWER)
                { // enemy la
                    enemy.name = "e_Wall_Tower_Name_Here";
                    enemy.traces[0].time = -1;
                    enemy.traces[0].col = -1;
                    // Row 2 is stored as -2.
                    gp.row = -enemyDefenceAgeRows[i];
                    gp.col = enemyDefenceAgeCols[i];
                }
                else
                { // enemy la
                    enemy.name = "e_Enemy_Name_Here";
                    enemy.traces[0].time = -1;
                    enemy.traces[0].col = enemyDefenceAgeCols[i];
                    gp.row = -enemyDefenceAgeRows[i];
                    gp.col = 0;
                }
                enemy.spawnPos = gp;
                enemy.spawnTime = enemyDefenceAgeTime;

                enemies[enemyIndex] = enemy;
                enemyIndex++;
            }
        }
    }
    /// <summary>
    /// Troop counterpart of InsertDefenceEnemy, with the same slot, row and trace rules.
    /// </summary>
    public static void InsertDefenceTroop(int[] troopDefenceAgeRows, int[] troopDefenceAgeCols, int[] type, float troopDefenceAgeTime, ref int troopIndex, ref LevelData.Troop[] troops)
    {
        if (troopDefenceAgeRows.Length != 0)
        {
            for (int i = 0; i < troopDefenceAgeRows.Length; i++)
            {
                LevelData.Troop troop = new LevelData.Troop();
                troop.traces = new LevelData.TroopMoveTrace[1];
                troop.traces[0] = new LevelData.TroopMoveTrace();
                LevelData.GridPos gp = new LevelData.GridPos();
                
                if (type[i] == LevelConfig.TYPE_WALL_TOWER)
                { // enemy la
                    troop.name = "Wall_Tower_Name_Here";
                    troop.traces[0].time = -1;
                    troop.traces[0].col = -1;
                    gp.row = -troopDefenceAgeRows[i];
                    gp.col = troopDefenceAgeCols[i];
                }
                else
                { // enemy la 
                    troop.name = "Troop_Name_Here";
                    troop.traces[0].time = -1;
                    troop.traces[0].col = troopDefenceAgeCols[i];
                    gp.row = -troopDefenceAgeRows[i];
                    gp.col = 0;
                }
                
                troop.spawnPos = gp;
                troop.spawnTime = troopDefenceAgeTime;
                troops[troopIndex] = troop;
                troopIndex++;
            }
        }
    }
    #endregion

	#region  exporting_importing utilities
	/// <summary>
	/// Writes the serialized object to a file under Application.dataPath/Resources, removing any
	/// existing file first.
	/// </summary>
	public static void ExportData<T>(string to_fileName_dot_json, T inputDataObj) {
		string path = Application.dataPath + "/Resources/" + to_fileName_dot_json;

		//if file already exists, delete the whole content
		if (File.Exists(path))
		{
			File.Delete(path);
		}

		StreamWriter writer = File.CreateText(path);
		var serializedJSONString = JsonWriter.Serialize(inputDataObj);
		writer.Write(serializedJSONString);
		writer.Close();
	}
	
	/// <summary>
	/// Loads through Resources.Load, so the name is a Resources path, and deserializes the asset's
	/// text.
	/// </summary>
	public static T ParserDataFromTxtFile<T>(string from_file_txt) {
		TextAsset asset = Resources.Load(from_file_txt, typeof(TextAsset)) as TextAsset;
		T d = JsonReader.Deserialize<T>(asset.text);
		return d;
	}

	/// <summary>
	/// Reads the file directly from disk under Application.dataPath/Resources instead of through
	/// Resources.Load.
	/// </summary>
	public static T ParserDataFromJsonFile<T>(string  from_file_dot_json) {
		StreamReader reader = File.OpenText(Application.dataPath + "/Resources/" + from_file_dot_json );
		var json = reader.ReadToEnd();
		reader.Close();
		T d = JsonReader.Deserialize<T> (json);
		
		return d;
	}

	/// <summary>
	/// Same serialization as ExportData, without touching the file system.
	/// </summary>
	public static string ExportDataString<T>(T inputDataObj) {
		
		var serializedJSONString = JsonWriter.Serialize(inputDataObj);
		
		return serializedJSONString;
	}
	
	public static T ParserDataFromJsonString<T>(string json) {
		
		T d = JsonReader.Deserialize<T> (json);
		
		return d;
	}
	#endregion
}
