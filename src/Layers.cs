/*
 * Names and numbers for physics and render layers. Most names are built from the shared prefix;
 * TROOPS is spelled out but holds the same "Game-Troops" value. The numeric constants are
 * stand-alone indices and are not derived from the names.
 */
using UnityEngine;

public class Layers {
    public const string TROOPS = "Game-Troops";
	public const string ENEMIES = Constants.PREFIX + "Enemies";
	public const string DEFAULT = "Default";
	public const string MINES = Constants.PREFIX + "Mines";
	public const string CASTLE_TROOP = Constants.PREFIX + "CastleTroop";
	public const string CASTLE_ENEMY = Constants.PREFIX + "CastleEnemy";
	public const string OBSTACLE = Constants.PREFIX + "Obstacle";
	public const string HUD = Constants.PREFIX + "HUD";
	public const string NGUI_LAYER = Constants.PREFIX + "NGUI";
	
	public const int NUMBER_LAYER_TROOPS = 8;
	public const int NUMBER_LAYER_ENEMIES = 9;
	public const int NUMBER_LAYER_BULLET_TROOP = 10;
	public const int NUMBER_LAYER_BULLET_ENEMY = 11;
	public const int NUMBER_LAYER_NGUI = 15;
	
	public const int NUMBER_UI = 5;
    public const int UILAYER = 13;
}
