/// <summary>
/// Troop stat table, read from the troop_power text asset and kept as JSON in the prefs; the field
/// names are the JSON keys.
/// </summary>
public class TroopPower {
	public Power[] troop_power;

	/// <summary>
	/// Stats of the troop whose prefix is name.
	/// </summary>
	public class Power {
		public string name;
		public float hp;
		public float attack;
		public float armor;
		public float range;
		public float speed;
		public float attack_time;
		public float cooldown;
	}
}
