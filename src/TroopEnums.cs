// Enums set on a troop in the Inspector. The first value is what a troop gets when nothing sets it.

/// <summary>
/// Unit class: attack sound and wall, tower, boss or siege behaviour.
/// </summary>
public enum TroopType {
	None,
	Sword,
	Arrow,
	SiegeUnitSiegeWorkshop,
	Tower,
	Wall,
	Axe,
	Spear,
	Boss
}

/// <summary>
/// Spawn sound of a unit (KhungLong: dinosaur).
/// </summary>
public enum SoundTroopType {
	TroopSound,
	EnemySound,
	Horse,
	Lion,
	Tiger,
	Dragon,
	Rhino,
	KhungLong
}

/// <summary>
/// Ground units (Slient) hold their map cell; Fly units pass over traps and obstacles.
/// </summary>
public enum TroopAttribute {
	Slient,
	Fly
}

/// <summary>
/// Key of TroopManager's troop counts; src names no value.
/// </summary>
public enum TroopAgeType {
}

/// <summary>
/// Clip played by a troop shown as a preview (Troop.IsTesting).
/// </summary>
public enum TroopAnimationTesting {
	Idle,
	Walk,
	Fire,
	Die
}
