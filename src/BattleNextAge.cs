/*
 * Shows the time needed before moving on to the next age. The time comes from the troops of a
 * given age on the field and from the minimum age time in the saved battle data. CalculateTimerAge
 * gathers the scene troops whose icon age matches and passes them to GetTimerDeploy.
 * GetTimerDeploy staggers their deploy times by prefix and returns the larger of the slowest
 * deploy and the age time. That result sets the label color and toggles the buy-time button, and
 * CalRemove runs the same calculation after a short delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BattleNextAge : MonoBehaviour
{
	private static BattleNextAge instance;

	public tk2dTextMesh txtNextAge;
	public GameObject panel;

	private List<string> prefixs = new List<string>();

	public static BattleNextAge GetInstance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<BattleNextAge>();
			}
			return instance;
		}
	}

	public float timerAge { get; set; }

	public void CalRemove(int age)
	{
		StartCoroutine(CalculateTimerAgeLater(age));
	}

	/// <summary>
	/// Destroy only takes effect at the end of the frame, so waiting 0.1 s lets a troop destroyed
	/// just before this call drop out of FindObjectsOfType.
	/// </summary>
	private IEnumerator CalculateTimerAgeLater(int age)
	{
		yield return new WaitForSeconds(0.1f);
		CalculateTimerAge(age);
	}

	public void CalculateTimerAge(int age)
	{
		if (age == Constants.IRON_AGE)
		{
			panel.SetActive(false);
		}
		else
		{
			panel.SetActive(true);
			var troopsAge = FindObjectsOfType<BattleTroopDrag>().Where(d => d.ageIconTroop == age).ToList();
			Debug.Log("count : " + troopsAge.Count);
			if (troopsAge.Count <= 0)
			{
				// With no matching troops the label shows the plain age time for BattleManager's
				// current age, and timerAge is left unchanged.
				txtNextAge.text = "Age time: " + BattleUtils.GetInstance.GetTimerAge(BattleManager.GetInstance.age);
				txtNextAge.color = Color.green;
			}
			else
			{
				float timerTroop = GetTimerDeploy(troopsAge);
				float timerAge = BattleUtils.GetInstance.GetTimerAge(BattleManager.GetInstance.age);

				// GetTimerDeploy never returns less than the age time, so this holds only when the
				// two are equal: with an age time of 20, a slowest deploy of 15 gives 20 (green,
				// button shown), while 25 gives red with the button hidden.
				if (timerTroop <= timerAge)
				{
					BattleManager.GetInstance.btnBuyTimerAge.gameObject.SetActive(true);
					txtNextAge.color = Color.green;
				}
				else
				{
					BattleManager.GetInstance.btnBuyTimerAge.gameObject.SetActive(false);
					txtNextAge.color = Color.red;
				}
				txtNextAge.text = "Age time: " + timerTroop;
				this.timerAge = timerTroop;
			}
		}
	}

	/// <summary>
	/// Writes timerDeploy onto every item: each troop waits timeDelay times one more than the
	/// number of earlier troops with the same prefix, so three same-prefix troops with delay 5 get
	/// 5, 10 and 15. The list must be non-empty, because Max throws on an empty sequence.
	/// </summary>
	public float GetTimerDeploy(List<BattleTroopDrag> list)
	{
		prefixs.Clear();
		for (int i = 0; i < list.Count; i++)
		{
			if (prefixs.Contains(list[i].battleItem.troopAI.prefix))
			{
				int count = prefixs.Count(d => d == list[i].battleItem.troopAI.prefix);
				list[i].battleItem.timerDeploy = (list[i].battleItem.troopAI.timeDelay * (count + 1));
			}
			else
			{
				list[i].battleItem.timerDeploy = (list[i].battleItem.troopAI.timeDelay);
			}
			prefixs.Add(list[i].battleItem.troopAI.prefix);
		}

		float maxTimerAgeCurrent = BattleUtils.GetInstance.GetTimerAge(BattleManager.GetInstance.age);
		float maxTimerTroopDeloy = list.Max(d => d.battleItem.timerDeploy);
		Debug.Log(maxTimerTroopDeloy);

		return (maxTimerTroopDeloy >= maxTimerAgeCurrent) ? maxTimerTroopDeloy : maxTimerAgeCurrent;
	}
}
