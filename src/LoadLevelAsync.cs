/*
 * Plays the loading screen while the battle's game prefab is loaded. Awake fills the static power
 * lists and starts the light and dragon coroutines. It also schedules the gates to open.
 * OpenEyeDragon loads the game prefab after 2 seconds, before the gates start moving at 4. When
 * the right gate's tween completes, it stops the coroutines, destroys parentGame and shows the
 * online start notice or the game-mode popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PriraDor;

public class LoadLevelAsync : MonoBehaviour {

	public GameObject gateRight;
	public GameObject gateLeft;
	public tk2dSprite headDragon;
	public tk2dSprite[] lights;

	/// <summary>
	/// Static, so the lists outlive this loader. Outside replay and online fights enemyPowerList is
	/// not refilled and keeps its last value.
	/// </summary>
	public static List<TroopPower.Power> troopPowerList = new List<TroopPower.Power> ();
	public static List<TroopPower.Power> enemyPowerList = new List<TroopPower.Power> ();

	private int index;
	public GameObject parentGame;

	void Awake ()
	{
		 // get all power when start load game

		// replay ol
		if (BattleFight.IsPlayHistory) {
			troopPowerList = TroopUtils.GetAllTroopPower (BattleUtils.userInfo.powerJson);
			enemyPowerList = TroopUtils.GetAllTroopPower (BattleUtils.enemyInfo.powerJson);
		} else if (BattleFight.IsFightOnline) {
			troopPowerList = TroopUtils.GetAllTroopPower (GameSharePref.GetTroopPowerJson ());
			enemyPowerList = TroopUtils.GetAllTroopPower (BattleUtils.enemyInfo.powerJson);
		} else 
		{
			troopPowerList = TroopUtils.GetAllTroopPower (GameSharePref.GetTroopPowerJson ());
		}

		Time.timeScale = 1;

		StartCoroutine ("OpenEyeDragon");
		StartCoroutine ("LightToggle");

		// Both gates slide 1000 units outward over 0.6 seconds after a 4-second delay; only the
		// right gate's completion runs the follow-up.
		LeanTween.moveLocalX (gateLeft, -1000, 0.6f).setDelay (4);
		LeanTween.moveLocalX (gateRight, 1000, 0.6f).setDelay (4).setOnComplete (() => {
			StopAllCoroutines ();
			Destroy (parentGame);
			if (BattleFight.IsFightOnline) {
				NoticeGame.GetInstance.ShowDescriptionStart ();
			} else {
				PopupGameMode.GetInstance.Show ();
			}
		});
	}

	IEnumerator LightToggle ()
	{
		while (true) {
			yield return new WaitForSeconds (0.2f);
			// Every 0.2 seconds all lights are reset to one sprite and the light at index gets the
			// other, so one lit light steps along the row and wraps back to the first.
			for (int i = 0;i  < lights.Length; i++) {
				lights [i].SetSprite ("nut_tat");
			}
			lights [index].SetSprite ("nut_sang");
			index++;
			if (index >= lights.Length) {
				index = 0;
			}
		}
	}

	IEnumerator OpenEyeDragon ()
	{
		yield return new WaitForSeconds (2);
		headDragon.SetSprite ("dau_rong_mo_mat");

		int level = GameSharePref.GetCurrentLevel ();
		int maxLevel = GameSharePref.GetMaxCurrentLevel ();

		if (BattleFight.IsFightOnline) {
			if (BattleUtils.mapType == 0) {
				UIUtils.LoadPrefab ("_ParentGameOnline01", true, false);
			} else if (BattleUtils.mapType == 1) {
				UIUtils.LoadPrefab ("_ParentGameOnline02", true, false);
			}
		} else {
			// Once the saved max level is past tutorial 7, tutorials 1, 4 and 7 are marked passed.
			if (maxLevel > TutorialGameManager.TUTORIAL_07) {
				TutorialGameManager.PassTutorial (TutorialGameManager.TUTORIAL_01);
				TutorialGameManager.PassTutorial (TutorialGameManager.TUTORIAL_04);
				TutorialGameManager.PassTutorial (TutorialGameManager.TUTORIAL_07);
			}
			// show tutorial
			if (level == TutorialGameManager.TUTORIAL_01 || level == TutorialGameManager.TUTORIAL_04 || level == TutorialGameManager.TUTORIAL_07) {
				if (!TutorialGameManager.GetPassTutorial (level)) {
					// isRun also blocks the pause key in GameManager.Update.
					TutorialGameManager.isRun = true;
					UIUtils.LoadPrefab ("_Tutorial", true, false);
				} 
			}

			// Levels 0 to 25 use the first prefab and 26 to 100 the second; any other level number
			// loads none.
			if (level >= 0 && level <= 25) {
				UIUtils.LoadPrefab ("_ParentGame01", true, false);
			} else if (level > 25 && level <= 50) {
				UIUtils.LoadPrefab ("_ParentGame02", true, false);
			} else if (level > 50 && level <= 75) {
				UIUtils.LoadPrefab ("_ParentGame02", true, false);
			}  else if (level > 75 && level <= 100) {
				UIUtils.LoadPrefab ("_ParentGame02", true, false);
			}
		}

	}
}
