/*
 * Holds one scheduled deploy: either an action code with a timer, or a troop item with its timer
 * and target element.
 */
using UnityEngine;

public class BattleTroopDeploy
{
	public BattleItemTroop battleItemTroop;
	public float timerDeploy;
	public BattleData.Element element;
	public int action;

	/// <summary>
	/// This constructor leaves battleItemTroop and element null, and the other one leaves action at
	/// 0.
	/// </summary>
	public BattleTroopDeploy (int action, float timer) 
	{
		this.action = action;
		this.timerDeploy = timer;
	}

	public BattleTroopDeploy(BattleItemTroop battleItemTroop, float timerDeploy, BattleData.Element element)
	{
		this.battleItemTroop = battleItemTroop;
		this.timerDeploy = timerDeploy;
		this.element = element;
	}
}
