/*
 * Shows one star task's icon and progress, and marks it as met or failed. StartTask stores the
 * StarData, fills the label and starts one polling coroutine picked by taskId. Each coroutine
 * checks a counter or flag once a second on StarManager or GameManager. When the condition holds,
 * it calls Success or Fail according to the star's type and stops every coroutine on this
 * component. Fail also reads the stored starData to build the notice text, so StartTask must run
 * before any check can fail.
 */
using UnityEngine;
using System.Collections;

public class ItemTaskHandler : MonoBehaviour {
	public tk2dSprite icon;
	public tk2dTextMesh txtDescription;
	public GameObject success, fail;

	public StarData starData{ get; set; }

	/// <summary>
	/// Entry point for a task row; any taskId not matched in CheckTask starts no coroutine, so the
	/// row stays static.
	/// </summary>
	public void StartTask(StarData star){
		starData = star;
		icon.SetSprite(star.iconName);

		// A zero target leaves the label blank until the first poll writes progress, one second
		// later.
		if (star.data == 0) {
			txtDescription.text = " ";
		} else {
			txtDescription.text = star.data.ToString ();
		}
		CheckTask (star);
	}

	private void CheckTask(StarData star){
		switch (star.taskId) {
		case StarManager.FINISH_WITH_TIMER://Time
			StartCoroutine (CheckFinishTimer(star));
			break;
		case StarManager.KILL_ENEMY://Kill 
			StartCoroutine (CheckKillEnemey(star));
			break;
		case StarManager.TROOP_DEAD://Troop die 
			StartCoroutine (CheckTroopDead(star));
			break;
		case StarManager.CASTLE_HP://Castle die 
			StartCoroutine (CheckCastleDie(star));
			break;
		case StarManager.MINE_NOT_LOSE://Mine Not lose
			StartCoroutine (CheckMineNotLose(star));
			break;
		case StarManager.AGE_UPGRADE://Age Upgrade
			StartCoroutine (CheckAgeUpgrade(star));
			break;
		case StarManager.YIELD_MINE_GOLD_PRODUCT://Yield Mint Gold
			StartCoroutine (CheckYieldMineGoldProduct(star));
			break;
		case StarManager.YIELD_MINE_FOOD_PRODUCT://Yield Mine Food
			StartCoroutine (CheckYieldMineFoodProduct(star));
			break;
		case StarManager.KILL_BOSS://Boss Die
			StartCoroutine (CheckBossDie(star));
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// For a Success star, going past the limit counts as met; for a Fail star it counts as
	/// failed.
	/// </summary>
	IEnumerator CheckFinishTimer(StarData star){
		// StopAllCoroutines only takes effect at the next yield, so the rest of this pass still
		// runs and the label shows the final value.
		while (true) {
			yield return new WaitForSeconds (1f);
			if (GameManager.GetInstance.gameTimer > star.data) {
				if (star.type == StarData.TaskType.Success) {
					Success ();
				} else {
					Fail ();
				}
				StopAllCoroutines ();
			}
			// Remaining seconds are clamped at zero because the timer can run past the limit
			// before the next poll, e.g. limit 90 at timer 91.5 gives -1, shown as zero.
			int time = (int)(star.data - GameManager.GetInstance.gameTimer);
			if (time < 0) {
				time = 0;
			}
			txtDescription.text = StringUtils.ConvertSecondToTimer(time);
		}
	}

	IEnumerator CheckKillEnemey(StarData star){
		while (true) {
			yield return new WaitForSeconds (1f);
			if (StarManager.GetInstance.numberEnemyKill >= star.data) {
				if (star.type == StarData.TaskType.Success) {
					Success ();
				} else {
					Fail ();
				}
				StopAllCoroutines ();
			}
			txtDescription.text = StarManager.GetInstance.numberEnemyKill + "/" + star.data;
		}
	}

	IEnumerator CheckTroopDead(StarData star){
		while (true) {
			yield return new WaitForSeconds (1f);
			if (StarManager.GetInstance.numberTroopDead >= star.data) {
				if (star.type == StarData.TaskType.Success) {
					Success ();
				} else {
					Fail ();
				}
				StopAllCoroutines ();
			}
			txtDescription.text = StarManager.GetInstance.numberTroopDead + "/" + star.data;
		}
	}

	IEnumerator CheckCastleDie(StarData star){
		while (true) {
			yield return new WaitForSeconds (1f);
			// Triggers as soon as the castle's current hp differs from hpCastle, so any change at
			// all counts, not only reaching zero.
			if (GameManager.GetInstance.castleTroop.hpCastle != GameManager.GetInstance.castleTroop.hp) {
				if (star.type == StarData.TaskType.Success) {
					Success ();
				} else {
					Fail ();
				}
				StopAllCoroutines ();
			}
		}
	}

	IEnumerator CheckMineNotLose(StarData star){
		while (true) {
			yield return new WaitForSeconds (1f);
			// A zero target needs its own branch, because the general test "destroyed >= data"
			// would hold at once with zero mines lost.
			if (star.data == 0) {
				if (StarManager.GetInstance.numberMineDestroy > 0) {
					if (star.type == StarData.TaskType.Success) {
						Success ();
					} else {
						Fail ();
					}
					StopAllCoroutines ();
				}
			} else {
				if (StarManager.GetInstance.numberMineDestroy >= star.data) {
					if (star.type == StarData.TaskType.Success) {
						Success ();
					} else {
						Fail ();
					}
					StopAllCoroutines ();
				}
			}
			txtDescription.text = StarManager.GetInstance.numberMineDestroy + "/" + star.data;
		}
	}

	IEnumerator CheckAgeUpgrade(StarData star){
		while (true) {
			yield return new WaitForSeconds (1f);
			if (star.data <= GameManager.GetInstance.age) {
				if (star.type == StarData.TaskType.Success) {
					Success ();
				} else {
					Fail ();
				}
				StopAllCoroutines ();
			}
			// Both values are shown plus one, so age 0 with a target of 2 reads "1/3".
			txtDescription.text = (GameManager.GetInstance.age + 1) + "/" + (star.data + 1);
		}
	}

	IEnumerator CheckYieldMineGoldProduct(StarData star){
		while (true) {
			yield return new WaitForSeconds (1f);
			if (StarManager.GetInstance.numberGold >= star.data) {
				if (star.type == StarData.TaskType.Success) {
					Success ();
				} else {
					Fail ();
				}
				StopAllCoroutines ();
			}
			// The gold total is rounded for display only; the comparison above uses the unrounded
			// value.
			txtDescription.text = Mathf.RoundToInt(StarManager.GetInstance.numberGold) + "/" + star.data;
		}
	}

	IEnumerator CheckYieldMineFoodProduct(StarData star){
		while (true) {
			yield return new WaitForSeconds (1f);
			if (StarManager.GetInstance.numberFood >= star.data) {
				if (star.type == StarData.TaskType.Success) {
					Success ();
				} else {
					Fail ();
				}
				StopAllCoroutines ();
			}
			txtDescription.text = Mathf.RoundToInt(StarManager.GetInstance.numberFood) + "/" + star.data;
		}
	}

	IEnumerator CheckBossDie(StarData star){
		while (true) {
			yield return new WaitForSeconds (1f);
			if (StarManager.GetInstance.bossDie) {
				if (star.type == StarData.TaskType.Success) {
					Success ();
				} else {
					Fail ();
				}
				StopAllCoroutines ();
			}
		}
	}

	/// <summary>
	/// Only shows the success marker; unlike Fail it posts no notice.
	/// </summary>
	public void Success(){
		success.SetActive (true);
	}

	public void Fail(){
		// Each "%" in the description is replaced by StarManager's fail text for this star.
		string desc = starData.description.Replace ("%", StarManager.GetInstance.TextFail(starData));
		// Mine tasks with a target of 0 or 1 get a fixed message in place of the templated one.
		if (starData.taskId == StarManager.MINE_NOT_LOSE && starData.data <= 1) {
			desc = "Don't lose any mine";
		}
		NoticeGame.GetInstance.ShowText("Task failed: " + desc, true);
		fail.SetActive (true);
	}
}
