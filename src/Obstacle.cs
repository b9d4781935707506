/*
 * Blocks or damages ground units that enter its trigger in the same row. ConfigObstacle sets the
 * kind and the affected side from level data. OnTriggerEnter2D then routes by kind: the obstacle
 * path makes the unit idle forever, and the trap path subtracts HP through SubHPObstacle. Both
 * paths filter by tag first, then skip flying units and units whose parent row differs.
 */
using UnityEngine;
using System;

[Serializable]
public class Obstacle : BaseGameObject {

	private Transform obsTrans;

	void Awake(){
		obsTrans = transform;
	}

	public float hp { get; set;}
	public ReduceType reduceUnitType { get; set; }
	public ObstacleType type { get; set; }

	public void ConfigObstacle(LevelData.FixedObject fixedObject)
	{
		hp = fixedObject.hpAffect;
		
		// Type codes other than 0 and 1 leave type unchanged. Any affectType other than 0 or 1
		// affects both sides.
		if(fixedObject.type == 0)
		{
			type = ObstacleType.Obstacle;
		}
		else if(fixedObject.type == 1)
		{
			type = ObstacleType.Trap;
		}
		
		if(fixedObject.affectType == 0)
		{
			reduceUnitType = ReduceType.Troop;
		}
		else if(fixedObject.affectType == 1)
		{
			reduceUnitType = ReduceType.Enemy;
		}
		else
		{
			reduceUnitType = ReduceType.Both;
		}
	}

	void OnTriggerEnter2D(Collider2D col)
	{
		switch(type)
		{
		case ObstacleType.Obstacle:
			OnObstacle(col);
			break;
			
		case ObstacleType.Trap:
			OnTrap(col);
			break;
		}
	}

	public void OnObstacle(Collider2D col)
	{
		switch(reduceUnitType)
		{
		case ReduceType.Troop:
			
			if(string.Equals(col.tag, "PriraRio-Troops", StringComparison.OrdinalIgnoreCase))
			{
				OnObs(col);
			}
			break;
			
		case ReduceType.Enemy:
			
			if(string.Equals(col.tag, "PriraRio-Enemies", StringComparison.OrdinalIgnoreCase))
			{
				OnObs(col);
			}
			break;
			
		case ReduceType.Both:
			
			OnObs(col);
			break;
		}
	}

	private void OnObs(Collider2D col)
	{
		TroopAI troopAI = col.GetComponent<TroopAI>();
		if(IsParentRow(col) && !troopAI.IsFlying())
		{
			troopAI.IdleForever();
		}
	}

	/// <summary>
	/// Rows are matched by the names of the parent objects, ignoring case. obsTrans is set in
	/// Awake, so this must run after Awake.
	/// </summary>
	public bool IsParentRow(Collider2D col)
	{
		return string.Equals(col.transform.parent.name, obsTrans.parent.name, StringComparison.OrdinalIgnoreCase);
	}

	public void OnTrap(Collider2D col)
	{
		switch(reduceUnitType)
		{
		case ReduceType.Troop:
			
			if(string.Equals(col.tag, "PriraRio-Troops", StringComparison.OrdinalIgnoreCase))
			{
				OnTrapCollide(col);
			}
			break;
			
		case ReduceType.Enemy:
			
			if(string.Equals(col.tag, "PriraRio-Enemies", StringComparison.OrdinalIgnoreCase))
			{
				OnTrapCollide(col);
			}
			break;
			
		case ReduceType.Both:
			
			OnTrapCollide(col);
			break;
		}
	}

	private void OnTrapCollide(Collider2D col)
	{
		TroopAI troopAI = col.GetComponent<TroopAI>();
		if(IsParentRow(col) && !troopAI.IsFlying())
		{
			troopAI.SubHPObstacle(this);
		}
	}
}
