/*
 * Drives the button group shown for a selected mine, through a scene singleton that is looked up
 * lazily. Its upgrade button builds a mine when the current MineClickHandler has none and upgrades
 * it otherwise, so SetMineClickHandler must run before a press. The coin panel and label are shown
 * and filled through the public methods.
 */
using UnityEngine;

public class ButtonMineGroupManager : MonoBehaviour {
	private static ButtonMineGroupManager instance;
	
	[HideInInspector]
	public MineClickHandler mineClickHandler;
	public tk2dButton buttonUpgrade;
	public tk2dTextMesh txtCoin;
	public GameObject panelCoin;
	public tk2dTextMesh txtInfo;
	
	public static ButtonMineGroupManager GetInstance {
		get {
			if(instance == null)
				instance = GameObject.Find("_MineGroupButtons").GetComponent<ButtonMineGroupManager>();
			return instance;
		}
	}

	void Awake () {
		UIUtils.RegisterButtonListener(buttonUpgrade, OnClickBuildAndUpgrade);
	}
	
	void OnClickBuildAndUpgrade(tk2dButton source) {
		GameManager.GetInstance.HideButtonGroup();
		if(mineClickHandler.hasMine)
		{
			mineClickHandler.UpgradeMine();
		}
		else
		{
			mineClickHandler.SpawnMine();
		}
		TutorialGameManager.ActionButtonOnClick();
	}
	
	public void ActivePanelCoin()
	{
		panelCoin.SetActive(true);
	}
	public void DeactivePanelCoin()
	{
		panelCoin.SetActive(false);
	}

	
	
	public void SetCoin(int coin)
	{
		txtCoin.text = coin.ToString();
	}
	
	public void SetMineClickHandler(MineClickHandler mineClickHandler)
	{
		this.mineClickHandler = mineClickHandler;
	}
	public tk2dSprite GetSpriteButtonUpgrade(){
		return buttonUpgrade.GetComponent<tk2dSprite>();
	}
	
}
