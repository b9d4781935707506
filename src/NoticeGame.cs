/*
 * Slides banner text in and out of view and chains follow-up work after each banner leaves. Show
 * parks a text mesh at local x -1000, springs it to x 0, then after a delay moves it to x 2000 and
 * runs the callback. ShowStart nests two banners, so the game starts only after the second has
 * gone. ShowText drops a separate panel from y 540 to 120 and raises it again.
 */
using UnityEngine;

public class NoticeGame : MonoBehaviour 
{
	private static NoticeGame instance;
	public tk2dTextMesh txtNotice;
	public tk2dTextMesh txtNoticeSmall;
	public tk2dTextMesh txtText;
	public GameObject panel01;

	private Vector3 posBegin;
	private tk2dSlicedSprite panelSlice;
	private Vector2 panelSize;
	private Vector3 posPanelText;
	
	public static NoticeGame GetInstance {
		get {			
			if (instance == null) {
				instance = FindObjectOfType<NoticeGame>();
			}

			return instance; 
		}
	}

	void Awake()
	{
		panelSlice = panel01.GetComponent<tk2dSlicedSprite>();
		posBegin = new Vector3(-1000, 0, 0);		
		txtNotice.transform.localPosition = posBegin;
		txtNoticeSmall.transform.localPosition = posBegin;
		txtNoticeSmall.formatting = true;
		txtNoticeSmall.wordWrapWidth = 750;
	}


	public void ShowBigText(string txt, float time, float timeDelay, System.Action action)
	{
		Show(txtNotice, txt, time, timeDelay, action);
	}

	public void ShowSmallText(string txt, float time, float timeDelay)
	{
		ShowSmallText(txt, time, timeDelay, () => {});
	}

	public void ShowSmallText(string txt, float time, float timeDelay, System.Action action)
	{		
		Show(txtNoticeSmall, txt, time, timeDelay, action);		
	}

	public void Show(tk2dTextMesh txtObj, string txt, float time, float timeDelay, System.Action action)
	{		
		
		txtObj.text = txt;		
		txtObj.transform.localPosition = posBegin;		

		// With time 0.4 and timeDelay 0.4, the banner moves in over 0.4s, rests for 0.4s and
		// leaves over 0.4s, so the callback runs about 1.2s after the call.
		LeanTween.moveLocalX(txtObj.gameObject, 0, time).setEase(LeanTweenType.easeSpring).setOnComplete(()=> 
		{
			LeanTween.moveLocalX(txtObj.gameObject, 2000f, time).setDelay(timeDelay).setOnComplete(()=> 
			{
				if (action != null) {
					action();
				}
			});
		});
	}

	public void ShowText(string txt)
	{
		ShowText(txt, false);
	}

	public void ShowText(string txt, bool full)
	{
		posPanelText.y = 540f;
		panel01.transform.localPosition = posPanelText;
		txtText.text = txt.ToString();

		// Without full, the panel keeps its current size, including a 2000 by 60 size left by an
		// earlier full call.
		if (full) {
			panelSize.x = 2000;
			panelSize.y = 60;
			panelSlice.dimensions = panelSize;
		}

		LeanTween.moveLocalY(panel01, 120f, 0.6f).setEase(LeanTweenType.easeSpring).setOnComplete(()=> 
		{
			LeanTween.moveLocalY(panel01, 540f, 0.6f).setDelay(2.2f).setOnComplete(()=> 
			{
				LeanTween.cancel(panel01);
			});
		});
	}

	public void ShowDescriptionStart()
	{
		GameManager.GetInstance.ShowBlock();
		GameManager.GetInstance.mapHandler.ScrollRePositionCallback(1.5f, ()=>
		{
			ShowStart();
		});
	}

	public void ShowStart()
	{
		float time = 0.4f;

		// Online fights show "Battle Arena"; otherwise the stage number is shown, e.g. "STAGE 3".
		ShowBigText(BattleFight.IsFightOnline ? "Battle Arena" : "STAGE " + GameManager.GetInstance.currentLevel, time, 0.4f, () => 
		{
			ShowBigText("START GAME", time, 0.4f, ()=> 
			{
				// The block raised by ShowDescriptionStart comes down only here, once both banners
				// have gone.
				GameManager.GetInstance.HideBlock();
				GameManager.GetInstance.StartGame();
			});			
		});
	}
}
