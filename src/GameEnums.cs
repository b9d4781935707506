// Enums of the battle, its items and the shop. Values not compared with an int keep the order in
// which the code first lists them.

/// <summary>
/// Side that fired a bullet; SwordBullet reads RIGHT as a flight direction.
/// </summary>
public enum BulletType {
	BulletAlly,
	BulletEnemy,
	RIGHT
}

/// <summary>
/// Single-target or splash damage of a troop's bullets.
/// </summary>
public enum BulletTargetType {
	Target,
	MultiTarget
}

/// <summary>
/// Kind of resource mine, in the order of ClientConnection.MINE_TYPE_GOLD (0) and MINE_TYPE_FOOD (1).
/// </summary>
public enum MineType {
	Gold,
	Food
}

/// <summary>
/// Side an obstacle or trap affects, in the order of LevelData's affectType (0 troops, 1 enemies).
/// </summary>
public enum ReduceType {
	Troop,
	Enemy,
	Both
}

/// <summary>
/// Kind of a level's fixed object, in the order of LevelData's type (0 obstacle, 1 trap).
/// </summary>
public enum ObstacleType {
	Obstacle,
	Trap
}

/// <summary>
/// In-battle spell; Fire, Ice and BuffHp in the order of MagicEffectHandler's ids 0, 1 and 2.
/// </summary>
public enum MagicType {
	Fire,
	Ice,
	BuffHp,
	Weak
}

/// <summary>
/// Shop power-up or boost. The names are PlayerPrefs keys and server texts: keep their spelling.
/// </summary>
public enum IMagicType {
	POWER_FIRE,
	POWER_ICE,
	SACRED,
	HP_BASE_BONUS,
	GOLD_PRODUCTION,
	FOOD_PRODUCTION,
	DEFENSE_TIME,
	RESOUCE_BONUS,
	HP_MINE_BONUS
}

/// <summary>
/// What the battle buy popup sells.
/// </summary>
public enum BuyType {
	BUY_TROOP,
	BUY_BASE_HP,
	BUY_ELEMENT,
	BUY_STAMINA,
	BUY_AGE_TIMER,
	UPGRADE_PLACE
}

/// <summary>
/// Troop stat that an upgrade item raises, in the order of ItemTabManager's grids.
/// </summary>
public enum ItemGroup {
	ATTACK,
	AMOR,
	HP,
	SPEED,
	ATTACK_TIME,
	COOLDOWN,
	RANGE
}
