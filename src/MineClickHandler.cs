/*
 * A tappable build slot that spawns a mine as its own child, upgrades it, and drives the shared
 * mine button group. A local build checks and spends gold and food, spawns the mine from the
 * "ObsAndMines" pool, then reports type, row and col to the server. SCSpawnMine makes the same
 * spawn on the server's request, for either side. The timeWait and isUpgrade flags lock the slot.
 * Nothing here clears them, so the slot stays locked until other code does. numberUpgrade is a
 * zero-based index into mineAI.mineUpgrades and starts at the current game age.
 */
using UnityEngine;
using System.Linq;

public class MineClickHandler : BaseGameObject
{
    public MineAI mineAI;
	public GameObject arrow;

	[HideInInspector]
	public ButtonMineGroupManager groupButton;
	[HideInInspector]
	public MineAI mineSpawn;
	[HideInInspector]
	public bool hasMine;
	[HideInInspector]
	public int numberUpgrade;

	[HideInInspector]
	public bool timeWait;
	[HideInInspector]
	public bool isUpgrade = false;

	private tk2dSprite buttonSprite;
	private bool isTouch = false;
	private Vector3 posGroup;

	public int row
	{
		get; set;
	}

	public int col
	{
		get; set;
	}
	
	void Start() 
	{
		groupButton = ButtonMineGroupManager.GetInstance;
		buttonSprite = ButtonMineGroupManager.GetInstance.GetSpriteButtonUpgrade();

		ArrowPingPong();
	}

	

	void ArrowPingPong()
	{
		// Moves the arrow to local Y 0.2 over 0.5 seconds and back, looping for as long as the
		// object lives.
		LeanTween.moveLocalY(arrow,0.2f,0.5f).setLoopPingPong();
	}

	public void SpawnMine()
	{
		// StartSpawnMine does no cost check of its own, so the check has to happen here before the
		// spawn and the server message.
		if(!IsEnoughtCost())
		{
			NoticeGame.GetInstance.ShowText(Language.MAIN_NOT_ENOUGHT_COIN);
			return;
		}

		StartSpawnMine(false);
		SCSendBuildMine();
	}

	public void StartSpawnMine(bool now)
	{ 
		numberUpgrade = GameManager.GetInstance.age;
		
		hasMine = true;
		timeWait = true;
		Transform mineObj = PoolUtils.Spawn("ObsAndMines", mineAI.transform, transform.position, transform.rotation, transform);
		mineSpawn = mineObj.GetComponent<MineAI>();

		GameObject parentLane = Utils.GetSpawnByName(this.parentName);
		// The sort order comes from the lane's depth: a lane at local z 3 gives 3 * 5 + 2 = 17.
		Utils.SortOrderToolkit2D(mineSpawn.GetComponent<tk2dSprite>(), (int)(parentLane.transform.localPosition.z * 5.0f + 2.0f));

		mineSpawn.transform.localPosition = Vector3.zero;
		// The mine was spawned under this transform, so its parent's handler is this one and it
		// takes this slot's parentName.
		mineSpawn.parentName = mineSpawn.transform.parent.GetComponent<MineClickHandler>().parentName;

		mineSpawn.PutToMap(now, false);

		GameManager.GetInstance.UpdateCost(-mineSpawn.cost.gold, -mineSpawn.cost.food);
	}

	public void UpgradeMine()
	{
		// An upgrade goes ahead only if a next entry exists. With 3 entries and numberUpgrade at
		// 1, index 2 is applied; at 2 the method returns.
		if( timeWait || mineAI.mineUpgrades.Count == 0 || (numberUpgrade >= mineAI.mineUpgrades.Count-1) || 
		    isUpgrade)
			return;

		MineUpgrade mineInfo = mineAI.mineUpgrades.ElementAt(numberUpgrade + 1);
		if(!IsEnoughtUpgradeMine(mineInfo))
		{
			NoticeGame.GetInstance.ShowText(Language.MAIN_NOT_ENOUGHT_COIN);
			return;
		}

		numberUpgrade ++;
		isUpgrade = true;

		GameManager.GetInstance.UpdateCost(-mineInfo.cost.gold,-mineInfo.cost.food);

		// Only the first child that carries a MineAI is upgraded.
		foreach(Transform child in transform)
		{
			if(child.GetComponent(typeof(MineAI)))
			{
				child.GetComponent<MineAI>().UpgradeMine(mineInfo);
				break;
			}
		}
	}

	public MineUpgrade GetMineUpgrade()
	{
		if(EndUpgrade())
			return mineAI.mineUpgrades.ElementAt(numberUpgrade - 1);

		return mineAI.mineUpgrades.ElementAt(numberUpgrade + 1);
	}

	public bool EndUpgrade()
	{
		return numberUpgrade == mineAI.mineUpgrades.Count - 1;
	}

	public bool IsEnoughtCost()
	{
		bool hasEnought = mineAI.cost.gold <= GameManager.GetInstance.goldMine && mineAI.cost.food <= GameManager.GetInstance.foodMine;
		if(hasEnought)
			return true;
		else
			return false;

	}

	public bool IsEnoughtUpgradeMine(MineUpgrade mineUpgrade)
	{
		bool  hasEnought = mineUpgrade.cost.gold <= GameManager.GetInstance.goldMine && mineUpgrade.cost.food <= GameManager.GetInstance.foodMine;
		if(hasEnought)
			return true;
		else
			return false;
	}

	void ShowButtonMineGroup()
	{
		if(isUpgrade || timeWait)
			return;

		GameManager.GetInstance.HideButtonGroup();
		ButtonMineGroupManager.GetInstance.SetMineClickHandler(this);

		if(EndUpgrade() && !isUpgrade)
		{
			buttonSprite.SetSprite("upgrades_icons_deactive");
		}
		
		// Slides the button group to local Y 320 in 0.2 seconds, then runs the tutorial's button
		// callback.
		LeanTween.moveLocalY(groupButton.gameObject, 320, 0.2f).setOnComplete(()=>{
			TutorialGameManager.ActionButtonOnClick();
		});

	}

	void OnMouseDown ()
	{
		isTouch = true;
	}

	void OnMouseUp ()
	{
		if(GameManager.GetInstance.IsAutoMode())
			return;

		// While building or upgrading, the coin panel is hidden and ShowButtonMineGroup returns at
		// once because of the same flags.
		if (timeWait || isUpgrade)
		{
			ButtonMineGroupManager.GetInstance.DeactivePanelCoin();

			ShowButtonMineGroup();
			return;
		}

		ChangeIconSprite();
		ShowButtonMineGroup();
	}

	void ChangeIconSprite()
	{
		ButtonMineGroupManager.GetInstance.ActivePanelCoin();

		if(hasMine){
			buttonSprite.SetSprite("upgrades_icons_on");

			ButtonMineGroupManager.GetInstance.SetCoin(GetMineUpgrade().cost.gold);
			// The label adds 1 to the zero-based index, so index 0 shows "(LV1)".
			ButtonMineGroupManager.GetInstance.txtInfo.text = "(LV" + (numberUpgrade+1) + ")";
		}
		else
		{
			buttonSprite.SetSprite("building_icons_on");

			ButtonMineGroupManager.GetInstance.SetCoin(mineAI.cost.gold);
			ButtonMineGroupManager.GetInstance.txtInfo.text = "BUILD";
		}
	}

	public void Hide()
	{	
		arrow.SetActive(false);
		gameObject.renderer.enabled = false;
	}

	public void Show()
	{
		arrow.SetActive(true);
		gameObject.renderer.enabled = true;
	}
	
	public void SCSpawnMine(bool spawnNow, bool IsTroop)
	{
		// Spawns in response to the server. With IsTroop false, the mine is flipped and put on the
		// enemy layer, and no cost is taken. With IsTroop true, the local player pays, but nothing
		// is sent back.
		numberUpgrade = GameManager.GetInstance.age;
		
		hasMine = true;
		timeWait = true;
		
		Transform mineObj = PoolUtils.Spawn("ObsAndMines", mineAI.transform, transform.position, transform.rotation, transform);
		mineSpawn = mineObj.GetComponent<MineAI>();
		
		GameObject parentLane = Utils.GetSpawnByName(this.parentName);
		Utils.SortOrderToolkit2D(mineSpawn.GetComponent<tk2dSprite>(), (int)(parentLane.transform.localPosition.z * 5.0f + 2.0f));
		
		mineSpawn.transform.localPosition = Vector3.zero;
		mineSpawn.parentName = mineSpawn.transform.parent.GetComponent<MineClickHandler>().parentName;
		
		if(!IsTroop)
		{
			mineSpawn.FlipFace ();
			mineSpawn.gameObject.layer = Layers.NUMBER_LAYER_ENEMIES;
			mineSpawn.PutToMap(spawnNow, true);
		}
		else
		{
			mineSpawn.PutToMap(spawnNow, false);
			GameManager.GetInstance.UpdateCost(-mineSpawn.cost.gold, -mineSpawn.cost.food);
		}
	}

	public void SCSendBuildMine()
	{
		// The server is told the mine type and this slot's grid row and column.
		ClientConnection.GetInstance.SendBuildMine(mineAI.type, row, col);
	}

}
