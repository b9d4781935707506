/*
 * Runs the end-of-match popup. Show turns on the fade, starts ShowAnimation and hides the star
 * panel in online fights or the morale panel otherwise. Offline, stars are revealed on timers, the
 * star coin reward is saved and then counted up. Online, coins and morale are counted instead. A
 * count's callback sets isTouch, and only then does a click in Update leave the popup: back to
 * battle online, or to a new-troop popup or the map offline.
 */
using UnityEngine;
 
public class PopupFinish : MonoBehaviour {
	private static PopupFinish instance;
	public GameObject fade;
	public GameObject star01;
	public GameObject star02;
	public GameObject star03;
	public GameObject star01Deactive;
	public GameObject star02Deactive;
	public GameObject star03Deactive;
	public NumberWheel txtCoin;
	public PopupShowNewTroop popupNewTroop;
	public GameObject particle;
	public GameObject txtInfoTouch;
	public GameObject panelMorale;
	public NumberWheel txtMorale;
	public GameObject panelStar;
	private int totalCoin;
	[HideInInspector]
	public bool isShow;
	[HideInInspector]
	public bool isTouch;
	public static PopupFinish GetInstance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<PopupFinish>();
			}

			return instance;
		}
	}

	public void Show()
	{
		fade.gameObject.SetActive(true);
		ShowAnimation();
		isShow = true;

		if (!BattleFight.IsFightOnline) {
			panelMorale.SetActive(false);
		}
		else {
			panelStar.SetActive(false);
		}
	}

	private void ShowAnimation()
	{
		if (BattleFight.IsFightOnline) {			

			if (BattleFight.IsPlayHistory) {
				txtMorale.UpdateText(BattleUtils.enemyInfo.morale, () => {
					isTouch = true;
					txtInfoTouch.SetActive(true);
				});
			}
			else if (BattleHistoryFight.IsReplay) {				
				txtMorale.UpdateText(0);
				txtCoin.UpdateText(BattleUtils.matchInfo.winCoins, () => {
					isTouch = true;
					txtInfoTouch.SetActive(true);
				});
			}
			else {
				// Both counts start together after 1.5s, and either callback enables touch, so the
				// player can leave once the first count finishes.
				LeanTween.delayedCall(1.5f, ()=> {
				txtCoin.UpdateText(BattleUtils.matchInfo.winCoins, ()=> {
						isTouch = true;
						txtInfoTouch.SetActive(true);
						});
					txtMorale.UpdateText(BattleUtils.matchInfo.winMorale, ()=> {
						isTouch = true;
						txtInfoTouch.SetActive(true);
					});
				});
			}

			return;
		}
			

		// The stars are the stored starFinish plus one, capped at 3: starFinish 1 gives 2, and
		// starFinish 2 or 3 gives 3. The result is written back before GetCoinRewardStar is
		// called.
		int star = StarManager.GetInstance.starFinish + 1;

		if (star > 3) {
			star = 3;
		}

		StarManager.GetInstance.starFinish = star;

		
		if (star == 1) {
			// Stars appear at 1.5s, 2.5s and 3.5s, and the coin count starts at 3.6s, just after
			// the last possible star.
			LeanTween.delayedCall(1.5f, ()=> {			
				star01.gameObject.SetActive(true);
				star02Deactive.SetActive(true);
				star03Deactive.SetActive(true);
				OnParticleRun(star01.transform);
				SoundTrackManager.GetInstance.PLayGetStar();
			});

		}
		else if (star == 2) {
			LeanTween.delayedCall(1.5f, ()=> {
				star01.gameObject.SetActive(true);
				OnParticleRun(star01.transform);
				SoundTrackManager.GetInstance.PLayGetStar();
			});

			LeanTween.delayedCall(2.5f, ()=> {
				star02.gameObject.SetActive(true);
				OnParticleRun(star02.transform);
				SoundTrackManager.GetInstance.PLayGetStar();
			});

			star03Deactive.SetActive(true);
		}
		else if (star == 3) {
			LeanTween.delayedCall(1.5f, ()=> {
				star01.gameObject.SetActive(true);
				OnParticleRun(star01.transform);
				SoundTrackManager.GetInstance.PLayGetStar();
			});
			
			LeanTween.delayedCall(2.5f, ()=> {
				star02.gameObject.SetActive(true);
				OnParticleRun(star02.transform);
				SoundTrackManager.GetInstance.PLayGetStar();
			});

			LeanTween.delayedCall(3.5f, ()=> {
				star03.gameObject.SetActive(true);
				OnParticleRun(star03.transform);
				SoundTrackManager.GetInstance.PLayGetStar();
			});
		}

		totalCoin = StarManager.GetInstance.GetCoinRewardStar();
		// The reward is saved at once, before the counting animation starts.
		GameSharePref.SaveCurrentCoins(GameSharePref.GetCurrentCoins() + totalCoin);

		LeanTween.delayedCall(3.6f, ()=> {
			txtCoin.UpdateText(totalCoin, ()=> {
				isTouch = true;
				txtInfoTouch.SetActive(true);
			});
		});
		
    }

	private void CheckShowNewTroop()
	{
		TroopIconHandler handler = ConfigGame.GetInstance.GetNewTroop();					
					
		// The popup goes straight to MapScene when there is no new troop or when Utils.IsNewTroop
		// is true for its prefix; otherwise the new-troop popup opens.
		if (handler == null || Utils.IsNewTroop(handler.troopAI.prefix)) {
			Application.LoadLevel("MapScene");
		}
		else if (!Utils.IsNewTroop(handler.troopAI.prefix)) {
			popupNewTroop.gameObject.SetActive(true);			
			popupNewTroop.Show();	
		}
	}

	// Update is called once per frame
	void Update () 
	{
		if (Input.GetMouseButtonDown(0) && isTouch) {
			if (BattleFight.IsFightOnline) {
				GameManager.GetInstance.BackToBattle();
				return;
			}
			CheckShowNewTroop();
			this.gameObject.SetActive(false);
		}
	}

	private void OnParticleRun(Transform trans)
	{
		GameObject particleObject = (GameObject)Instantiate(particle, trans.position, Quaternion.identity);
		Renderer[] renderers = particleObject.GetComponentsInChildren<Renderer>();
		if (renderers != null) {
			foreach (var rendererObj in renderers) {
				rendererObj.sortingLayerName = "PriraRio-HUD";
				rendererObj.sortingOrder = 100;
			}
		}

	}

}
