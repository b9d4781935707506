/*
 * Runs the battle history screen. Awake shows the loading state, hooks up the back button, starts
 * the network wait and requests the history; Init later fills the grid with one BattleItemHistory
 * per entry. GetInstance only finds an existing object in the scene and never creates one.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleHistoryManager : MonoBehaviour
{
		public GameObject itemHistory;
		public UIGrid grid;
		public UIButton buttonBack;
		public GameObject loading;

		static BattleHistoryManager instance;

		public static BattleHistoryManager GetInstance {
				get {
						if (instance == null) {
								instance = FindObjectOfType<BattleHistoryManager> ();
						}
						return instance;
				}
		}

		void Awake ()
		{
				loading.SetActive (true);
				PriraDor.UIUtils.RegisterButtonListener (buttonBack, OnClickBack);
				StaminaTimer.GetInstance.AwaitNetwork ();
				RenbeDor.ConnectionManager.Instance.Send (new CSEBattleHistoryReq ());
		}

		/// <summary>
		/// Ends the wait and loading state, adds the rows, then repositions the grid once after all
		/// rows are in.
		/// </summary>
		public void Init (List<BattleHistoryData.HistoryItem> historyList)
		{
				StaminaTimer.GetInstance.DestroyAwait ();
				loading.SetActive (false);
				for (int i = 0; i < historyList.Count; i++) {
						BattleHistoryData.HistoryItem hisItem = historyList [i];
						GameObject item = NGUITools.AddChild (grid.gameObject, itemHistory);
						BattleItemHistory itemHisScript = item.GetComponent<BattleItemHistory> ();
						itemHisScript.historyItem = hisItem;
						itemHisScript.Init ();
				}
				grid.Reposition ();
		}

		public void OnClickBack ()
		{
				PriraDor.SoundManager.Instance.playSfx ("click1");
				Application.LoadLevel ("BattleScene");
		}
}
