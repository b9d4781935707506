using UnityEngine;

/// <summary>
/// Equipment item of the upgrade shop and of the troop popup. Buying it adds addition to the group
/// stat of every troop named in troopSpriteNames; avatar is its purchase key.
/// </summary>
public class UpgradeItem : PriraDor.GridItem {
	public ItemGroup group;
	public float addition;
	public string cost;
	public string avatar;
	public GameObject buyIcon;
	public string[] troopSpriteNames = new string[0];

	public string itemName;
	public string desc;
	public string desc2;
	public string AvatarSprite;
	public string AvatarDisableSprite;
}
