using UnityEngine;
using System;

[Serializable]
public class Cost{
	public int food;
	public int gold;

	/// <summary>
	/// Initializes a new instance of the <see cref="Cost"/> class.
	/// </summary>
	public Cost(int food, int gold){
		this.food = food;
		this.gold = gold;
	}
}

/// <summary>
/// One upgrade step of troop stats; hasData is a property, not a field, so it is not serialized
/// with the other values.
/// </summary>
[Serializable]
public class TroopUpgrade {
	public float attack;
	public float armor;
	public float hp;
	public float range;
	public float timeAttack;
	public float timeDelay;
	public float speed;
	public Cost cost;
	public bool hasData {get;set;}
}
