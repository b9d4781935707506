/*
 * Offers to finish every pending troop purchase at once for gems. In normal mode a polling
 * coroutine prices the longest pending queue and shows the disabled sprite while the player can't
 * afford it. A click pays, then completes the queues a moment later. Other modes show the disabled
 * sprite and never set a price, so totalGem stays zero and clicks do nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class ButtonFinishNow : ButtonBase {
	public tk2dTextMesh textGems;
	private float totalTime;

	private Transform btnTransform;
	private Vector3 showPos;
	private Vector3 hidePos;
	private int totalGem;
	private List<float> maxTimeList;
	private Vector3 beginPosition;
	private tk2dSprite buttonSprite;
	private int enabledSpriteId;

	private Vector3 btnPos;

	void Start () {

		buttonSprite = GetComponent<tk2dSprite>();
		// Captured before any sprite swap so the enabled look can be restored later.
		enabledSpriteId = buttonSprite.spriteId;
			
		if(GameManager.GetInstance.IsNormalMode())
		{
			btnTransform = transform;
			beginPosition = btnTransform.localPosition;
			maxTimeList = new List<float>();
			StartCoroutine("UpdateGems");
		}
		else
		{
			buttonSprite.SetSprite("Finish-now-button-dis");
		}
		
	}

	IEnumerator UpdateGems()
	{
		while(true)
		{
			yield return new WaitForSeconds(.75f);

			maxTimeList.Clear();
			foreach(TroopIconHandler icon in PopupBuyTroop.GetInstance.troopIconHanlers)
			{
				if(icon.numberBuyTroop > 0)
					maxTimeList.Add(icon.numberBuyTroop * icon.troopAI.timeDelay);
			}
			// The wait is the longest queue, not the sum: 3 troops at 2 s and 1 troop at 5 s give
			// 6 and 5, so 6. An empty list gives 0, since Max would throw.
			totalTime = maxTimeList.Count > 0 ? maxTimeList.Max() : 0;

			totalGem = PurchaseFormula.BuyWithGemTimerWait(totalTime);
			textGems.text = totalGem.ToString();
			// The button shows as disabled while the player cannot afford the price.
			if(GameManager.GetInstance.totalGems >= totalGem)
			{
				buttonSprite.spriteId = enabledSpriteId;
			}
			else
			{
				buttonSprite.SetSprite("Finish-now-button-dis");
			}
		}
	}

	public override void OnClick (tk2dButton source)
	{
		if(GameManager.GetInstance.totalGems < totalGem || totalGem == 0) return;
		TutorialGameManager.ActionButtonOnClick();

		GameManager.GetInstance.UpdateGems(-totalGem);
		SoundTrackManager.GetInstance.PLayButtonClick();
		Invoke("BuyAllTroop", 0.02f);
		GameManager.GetInstance.gemUseInGame += totalGem;
		// Zeroing the price blocks a second charge until the next poll prices the queues again.
		totalGem = 0;
		textGems.text = totalGem.ToString();
		
	}
	void BuyAllTroop()
	{
		foreach(TroopIconHandler icon in PopupBuyTroop.GetInstance.troopIconHanlers)
		{
			icon.UpdateNumberTroopSeedUp();
			icon.SubBuyTroopSeedUp();
		}
	}
}
