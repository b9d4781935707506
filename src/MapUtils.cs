/*
 * Builds and caches lists of tile-centre positions for several grids, alongside small data holders
 * for events and battle slots. Each getter fills its static list on the first call and returns
 * that same list on later calls, so callers share one instance. Every point is col * TILE_WIDTH +
 * TILE_WIDTH / 2 (and likewise for rows), which places it at the centre of a tile. The level-based
 * grids read their size from GameManager only when they are built, so ClearMap must run before a
 * new level for them to be rebuilt from fresh data.
 */
using UnityEngine;
using System.Collections.Generic;

public class LTEvent {
	//the id of this event
	public int id;
	public object data;
	
	public LTEvent( int id, object data ){
		this.id = id;
		this.data = data;
	}
}

public class BattlePos
{
	public Vector3 pos;
    // Position in matrix
	public int row;
	public int col;

    // Information
    public int zIndex;
	public bool IsLock;
	public int age;            // For Unit in Battle Scene
	public BattleData.Element element;
}

public class MapUtils
{
    public const int BEGIN_GRID = 1;
	private static GameObject objPoint;
	private static List<Vector3> matrix = new List<Vector3>();
    private static List<Vector3> matrixItemInGame = new List<Vector3>();
	private static List<Vector3> matrixItem = new List<Vector3>();
    private static List<BattlePos> matrixBattle = new List<BattlePos>();

	public static List<Vector3> GetMapMatrix() {
		// A filled list is returned as is, so a later change to mapWidth has no effect until
		// ClearMap empties it.
		if (matrix.Count > 0)
            return matrix;

		if (objPoint == null)
            objPoint = GameObject.Find("_Matrix");

        int mapWidth = GameManager.GetInstance.levelData.mapWidth;

        // Rows -3 to 1 give five rows, and columns run six tiles past each side of the map. For
        // example, mapWidth 10 gives columns -6 to 15, which is 22 per row and 110 points, stored
        // row by row.
        for (int row = -3; row <= 1; row++) {
            for (int col = -1 * 6; col < mapWidth + 6; col++) {
				Vector3 pos = new Vector3(Constants.TILE_WIDTH * col + Constants.TILE_WIDTH / 2, Constants.TILE_HEIGHT * row + Constants.TILE_HEIGHT / 2, 0);
                matrix.Add(pos);
            }
        }
		return matrix;
	}

    public static List<Vector3> GetMapItemTroopMatrix()
    {
        if (matrixItem.Count > 0)
            return matrixItem;

        if (objPoint == null)
            objPoint = GameObject.Find("_Matrix");

        for (int row = -3; row <= 1; row++)
        {
            // Columns start at 1, so a maxGridDefenceRange of 3 yields columns 1, 2 and 3 in each
            // of the five rows.
            for (int col = 1; col < GameManager.GetInstance.levelData.maxGridDefenceRange + 1; col++)
            {
                Vector3 pos = new Vector3(Constants.TILE_WIDTH * col + Constants.TILE_WIDTH / 2, Constants.TILE_HEIGHT * row + Constants.TILE_HEIGHT / 2, 0);
                matrixItem.Add(pos);
            }
        }
        return matrixItem;
    }

	public static List<Vector3> GetMapItemBetweenCastleMatrix() {
		if (matrixItemInGame.Count > 0)
            return matrixItemInGame;

		if (objPoint == null)
            objPoint = GameObject.Find("_Matrix");

        int mapWidth = GameManager.GetInstance.levelData.mapWidth;

        for (int row = -3; row <= 1; row++) {
			// Covers only columns 1 to mapWidth, with no margin, unlike GetMapMatrix.
			for (int col = 1; col < mapWidth + 1; col++) {
				Vector3 pos = new Vector3(Constants.TILE_WIDTH * col + Constants.TILE_WIDTH / 2, Constants.TILE_HEIGHT * row + Constants.TILE_HEIGHT / 2, 0);
				matrixItemInGame.Add(pos);
			}
		}
		return matrixItemInGame;
	}

    public static List<BattlePos> GetMapBattleMatrix()
    {
        if (matrixBattle.Count > 0)
            return matrixBattle;

        // The battle grid has a fixed size: columns -6 to 5 give 12 per row, and rows -2 to 2 give
        // 60 slots in total.
        int mapWidth = 12;
        for (int row = -2; row <= 2; row++)
        {
            for (int col = -1 * 6; col < mapWidth / 2; col++)
            {
				// Unlike the other grids, positions here are scaled down by 100.
				Vector3 pos = new Vector3(Constants.TILE_WIDTH / 100f * col + Constants.TILE_WIDTH / 2 / 100f, Constants.TILE_HEIGHT / 100f * row + Constants.TILE_HEIGHT / 2 / 100f, 0);
                bool isLock = false;
                // Every third column is locked, which is stored columns 2, 5, 8 and 11 once the +6
                // shift is applied.
                if (col == -4 || col == -1 || col == 2 || col == 5)
                    isLock = true;

                // Row and column are shifted to start at 0, and zIndex equals the shifted row.
                BattlePos bPos = new BattlePos
                {
                    pos = pos,
                    row = row + 2,
                    col = col + 6,
                    zIndex = row + 2,
                    IsLock = isLock
                };

                matrixBattle.Add(bPos);
            }
        }

        return matrixBattle;
    }

	/// <summary>
	/// Empties the three level-based caches; matrixBattle is left as it is.
	/// </summary>
	public static void ClearMap() {
		matrixItem.Clear();
		matrixItemInGame.Clear();
		matrix.Clear();
	}
}
