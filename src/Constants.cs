/*
 * Shared game constants: the name prefix reused by tags and layers, tile size, pool names, age
 * indices, button group positions, collider depths and exact screen-size checks.
 */
using UnityEngine;
using System;

public class Constants {
	public const string PREFIX = "Game-";
	public const int RANGE = 40;
	/// <summary>
	/// Static rather than const, so tile sizes can be changed at run time.
	/// </summary>
	public static int TILE_WIDTH = 80;
	public static int TILE_HEIGHT = 80;
	
	public class Pool {
		public const string BULLET = "Bullets";
		public const string EXPLOSIONS = "Explosions";
		public const string TROOPS = "Troops";
		public const string ICONS = "Icons";
		public const string OBS_AND_MINES = "ObsAndMines";
	}
	/// <summary>
	/// Aliases of the pool names, holding the same strings.
	/// </summary>
	public const string POOL_TROOPS = Pool.TROOPS;
	public const string POOL_OBS = Pool.OBS_AND_MINES;
	public const string TAG_PriraRio_SPAWNER_ENEMIES = "PriraRio-Spawner-Enemies";
	public const string TAG_PriraRio_SPAWNER_TROOPS = "PriraRio-Spawner-Troops";
	public const string TAG_PriraRio_ENEMIES = "PriraRio-Enemies";
	
	/// <summary>
	/// Age define
	/// </summary>
	public const int STONE_AGE = 0;
	/// <summary>
	/// Ages count up by one, from STONE_AGE at 0 to MODERN_AGE at 4.
	/// </summary>
	public const int TOOL_AGE = 1;
	public const int BRONZE_AGE = 2;
	public const int IRON_AGE = 3;
	public const int MODERN_AGE = 4;
		
	// POSITION BUTTON GROUP
	public const float MINE_GROUP_POSITION = -400f;
	public const float UPGRADE_GROUP_POSITION = -345f;
		
	// Z of colliders
	public const float Z_COLLIDER_BLOCK = -1f;
	public const float Z_COLLIDER_FADE = -10f;
 
    public class AnchorScreen {
		/// <summary>
		/// True only for an exact pixel match; other sizes, including the rotated 480x800, return
		/// false.
		/// </summary>
		public static Boolean Is800x480() { return Screen.width == 800 && Screen.height == 480;}
		public static Boolean Is960x640() { return Screen.width == 960 && Screen.height == 640;}
	}
}
