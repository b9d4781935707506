/*
 * String tag names for game objects. All but UNTAGGED start with the shared "Game-" prefix, and
 * UNTAGGED matches the built-in tag Unity gives objects with no tag. Several values equal the
 * layer names in Layers, such as TROOPS, ENEMIES, MINES, the two castles and OBSTACLE, so the same
 * text names both a tag and a layer.
 */
using UnityEngine;

public class Tags {
	public const string TROOPS = Constants.PREFIX + "Troops";
	public const string ENEMIES = Constants.PREFIX + "Enemies";
	public const string TROOP_ITEMS = Constants.PREFIX + "Troop-Items";
	public const string SPAWNER_TROOPS = Constants.PREFIX + "Spawner-Troops";
	public const string SPAWNER_ENEMIES = Constants.PREFIX + "Spawner-Enemies";
	public const string MINE_FOOD = Constants.PREFIX + "MineFood";
	public const string MINE_GOLD = Constants.PREFIX + "MineGold";
	/// <summary>
	/// Has no prefix, since it must equal Unity's own untagged name.
	/// </summary>
	public const string UNTAGGED = "Untagged";
	public const string MINES = Constants.PREFIX + "Mines";
    public const string HOUSES = Constants.PREFIX + "Houses";
	public const string CASTLE_TROOP = Constants.PREFIX + "CastleTroop";
	public const string CASTLE_ENEMY = Constants.PREFIX + "CastleEnemy";
	public const string OBSTACLE = Constants.PREFIX + "Obstacle";
	public const string UI = Constants.PREFIX + "UI";
	public const string PURCHASE = Constants.PREFIX + "Purchase";
	public const string MINIMAP_SPAWN_TROOP = Constants.PREFIX + "MiniMapSpawnTroops";
	public const string MINIMAP_SPAWN_ENEMY = Constants.PREFIX + "MiniMapSpawnEnemies";
	public const string ITEM_BUY_TROOP = Constants.PREFIX + "ItemBuyTroop";
	public const string ICON_TROOP = Constants.PREFIX + "IconTroop";
	public const string ICON_MINIMAP = Constants.PREFIX + "IconMiniMap";
	public const string BULLETS = Constants.PREFIX + "Bullets";
	public const string TASK = Constants.PREFIX + "Task";
	public const string ELEMENT = Constants.PREFIX + "Element";




}
