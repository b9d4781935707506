/*
 * Static helpers for a grid-based battle map. They turn grid columns and rows into positions
 * measured from the map items that MapUtils returns, and look up spawner objects by tag, caching
 * them in a shared array on first use. Other helpers spread units that share a spawn time and
 * column over distinct rows, and set sorting layers and orders on renderers. The rest send level,
 * gem and magic events through ConnectionManager when online or save them as JSON otherwise, pick
 * auto-mode replacement troops, keep new-troop flags in PlayerPrefs and fill in missing ages on
 * battle elements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RenbeDor;
using UnityEngine;
using Random = UnityEngine.Random;

public static class Utils
{
    /// <summary>
    /// Filled by whichever spawn lookup runs first and not reloaded by these methods afterwards;
    /// sorting by name is what makes an index equal a row.
    /// </summary>
    public static GameObject[] spawns;
    
    /// <summary>
    /// Maps a troop name to replacement names that GetTroop tries in list order; an intermediate
    /// name's list holds the names after it in its base's list.
    /// </summary>
    static IDictionary<string, List<string>> troopDictAutoMode = new Dictionary<string, List<string>>()
    {
        { "bow_man", new List<string>{"imp_bow_man", "comp_bow_man", "horse_archer"}},
        { "scout", new List<string>{ "calvary", "heavy_calvary" }},
        { "a_chariot", new List<string>{ "scythe_chariot" }},
        { "chariot_archer", new List<string>{  "elephan_archer" }},
        { "hoplite", new List<string>{ "phalanx" }},
        { "stone_thrower", new List<string>{ "catapult" }},
        { "small_wall", new List<string>{ "medium_wall", "fortification" }},
        { "watch_tower", new List<string>{ "sentry_tower", "guard_tower" }},
        { "imp_bow_man", new List<string>{ "comp_bow_man", "horse_archer" }},
        { "calvary", new List<string>{ "heavy_calvary" }},
        { "medium_wall", new List<string>{  "fortification" }},
        { "sentry_tower", new List<string>{ "guard_tower" }},
        { "comp_bow_man", new List<string>{ "horse_archer" }},
    };

    public static Vector3 GetPositionInMap(int column, int row)
    {
        var listPos = MapUtils.GetMapItemBetweenCastleMatrix();
        // Left edge is half a tile before the leftmost item's x. With TILE_WIDTH 80 and leftmost x
        // 100, column 2 gives 60 + 160 + 40 = 260, the leftmost x plus two tiles. Row 3 lands half
        // a tile above y = 0.
        var startMapX = listPos.Min(d => d.x) - Constants.TILE_WIDTH/2;
        var result = new Vector3(startMapX + Constants.TILE_WIDTH * column + Constants.TILE_WIDTH/2, Constants.TILE_HEIGHT * (row-3) + Constants.TILE_HEIGHT/2, 0);
        return result;
    }

    public static Vector3 GetPositionInMapFromEnemy(int column, int row)
    {
        var listPos = MapUtils.GetMapItemBetweenCastleMatrix();
        // Mirrored from the rightmost item: the half tiles cancel, so x is that item's x minus
        // column tiles, and column 0 sits on the rightmost item.
        var startMapX = listPos.Max(d => d.x) - Constants.TILE_WIDTH/2;
        var result = new Vector3(startMapX - Constants.TILE_WIDTH * column + Constants.TILE_WIDTH/2,
            Constants.TILE_HEIGHT * (row - 3) + Constants.TILE_HEIGHT/2, 0);
        return result;
    }
    
    
    public static GameObject GetSpawnByRow(int row)
    {
        if (spawns == null)
        {
            // Ordering by name keeps the row-to-spawner mapping the same on every call.
            spawns = GameObject.FindGameObjectsWithTag("PriraRio-Spawner-Troops").OrderBy(d => d.name).ToArray();
        }
        return spawns[row];
    }

    public static GameObject GetSpawnByName(string name)
    {
        if (spawns == null)
        {
            spawns = GameObject.FindGameObjectsWithTag("PriraRio-Spawner-Troops").OrderBy(d => d.name).ToArray();
        }
        foreach (var item in spawns)
        {
            if (item.name == name)
            {
                return item;
            }
        }
        // Falls back to the first spawner when no name matches.
        return spawns[0];
    }
    
    public static int[] GetRowAndColSpawnByName(GameObject obj)
    {
        if (spawns == null)
        {
            spawns = GameObject.FindGameObjectsWithTag("PriraRio-Spawner-Troops").OrderBy(d => d.name).ToArray();
        }
        for (int i = 0; i < spawns.Length; i++)
        {
            // Matching is on the parent's name, so obj is expected to be a child of a spawner.
            if (spawns[i].name == obj.transform.parent.name)
            {
                // With TILE_WIDTH 80, a local x of 200 gives 1.5, which CeilToInt turns into
                // column 2. A local x of 60 gives a negative value, which is clamped to column 0.
                var pos = (obj.transform.localPosition.x - Constants.TILE_WIDTH)/Constants.TILE_WIDTH;
                if (pos < 0)
                {
                    pos = 0;
                }
                var col = Mathf.CeilToInt(pos);
                return new []{i, col};
            }
        }

        // Null when obj's parent is not one of the cached spawners.
        return null;
    }

    public static Vector3 GetPositionFromSpawnTroop(GameObject parentSpawn, int column, int row)
    {
        var listPos = MapUtils.GetMapItemBetweenCastleMatrix();
        // Unlike GetPositionInMap, the start subtracts the spawner's local x instead of half a
        // tile, and x gets no half-tile added.
        var startMapX = listPos.Min(d => d.x) - parentSpawn.transform.localPosition.x;
        var result = new Vector3(startMapX + Constants.TILE_WIDTH * column, Constants.TILE_HEIGHT * (row-3) + Constants.TILE_HEIGHT/2, 0);
        return result;    
    }
    
    public static float GetPositionSpawnTroop(int column)
    {
        return column * Constants.TILE_WIDTH + 40f;
    }
    
    public static float GetPositionSpawnEnemy(int column)
    {
        // Counts columns from the far side: with mapWidth 10, column 1 gives 10 tiles plus the
        // same fixed offset used for troops.
        return (GameManager.GetInstance.levelData.mapWidth - column + 1) * Constants.TILE_WIDTH + 40f;
    }

    public static void SortOrderToolkit2D(tk2dSprite sprite, int sortOrder)
    {
        sprite.SortingOrder = sortOrder;
    }
    
    public static void SortOrderTextToolkit2D(tk2dTextMesh sprite, int sortOrder)
    {
        sprite.SortingOrder = sortOrder;
    }
    
    public static void SortOrderToolkit2DLayerName(tk2dSprite sprite, string layerName, int sortOrder)
    {
        sprite.renderer.sortingLayerName = layerName;
        sprite.SortingOrder = sortOrder;
    }

    public static void SortOrderByLayerName(GameObject obj, string layerName, int sortOrder)
    {
        // Nothing is changed unless obj has its own renderer. GetComponentsInChildren also returns
        // obj's own renderer, so that one is set a second time.
        if (obj.renderer)
        {
            obj.renderer.sortingLayerName = layerName;
            obj.renderer.sortingOrder = sortOrder;
            var renderers = obj.GetComponentsInChildren<Renderer>();
            if (renderers != null)
            {
                foreach (var item in renderers)
                {
                    item.sortingLayerName = layerName;
                    item.sortingOrder = sortOrder;
                }
            }
        }
    }

    public static LevelData.Enemy[] CheckSpawnerInRow(LevelData.Enemy[] enemies)
    {
        var listResult = new List<LevelData.Enemy>();

        for (int i = 0; i < enemies.Length; i++)
        {
            // Skips an element whose spawn time and column group has already been added.
            if (listResult.Where(d => d.spawnTime == enemies[i].spawnTime && d.spawnPos.col == enemies[i].spawnPos.col).Count() > 0)
            {
                continue;
            }
            // Adds the whole group at once, so the result is ordered by each group's first
            // appearance, not by input order.
            listResult.AddRange(GetEnemySameTimer(enemies, enemies[i].spawnTime, enemies[i].spawnPos.col));
            if (listResult.Count == enemies.Length)
            {
                break;
            }
        }
        
        return listResult.ToArray();
    }

    private static List<LevelData.Enemy> GetEnemySameTimer(LevelData.Enemy[] enemies, float timer, int col)
    {

        // The items are the input's own objects, so the row changes below also show in the
        // caller's array.
        var listSameTimer = enemies.Where(d => d.spawnTime == timer && d.spawnPos.col == col).ToList();

        var listUnique = new List<int>();
        
        foreach (var item in listSameTimer)
        {
            var currentRow = GetRandomRow(listUnique);

            // A negative row is left as it is and does not reserve a row.
            if (item.spawnPos.row >= 0)
            {
                item.spawnPos.row = currentRow;
                
                listUnique.Add(currentRow);
            }
        }
        
        listUnique.Clear();

        return listSameTimer;
    }

    public static LevelData.Troop[] CheckSpawnerInRow(LevelData.Troop[] troops)
    {
        var listResult = new List<LevelData.Troop>();

        for (int i = 0; i < troops.Length; i++)
        {
            // Same grouping as the enemy overload, applied to troops.
            if (listResult.Where(d => d.spawnTime == troops[i].spawnTime && d.spawnPos.col == troops[i].spawnPos.col).Count() > 0)
            {
                continue;
            }
            listResult.AddRange(GetTroopSameTimer(troops, troops[i].spawnTime, troops[i].spawnPos.col));
            if (listResult.Count == troops.Length)
            {
                break;
            }
        }
        
        return listResult.ToArray();
    }
    
    private static List<LevelData.Troop> GetTroopSameTimer(LevelData.Troop[] troops, float timer, int col)
    {

        // Row changes here also modify the caller's troop objects.
        var listSameTimer = troops.Where(d => d.spawnTime == timer && d.spawnPos.col == col).ToList();

        var listUnique = new List<int>();
        
        foreach (var item in listSameTimer)
        {
            
            var currentRow = GetRandomRow(listUnique);

            if (item.spawnPos.row >= 0)
            {
                item.spawnPos.row = currentRow;
                
                listUnique.Add(currentRow);
            }
        }
        
        listUnique.Clear();

        return listSameTimer;
    }
    
    private static int GetRandomRow(List<int> listUnique)
    {
        int result;

        // Random.Range with int bounds excludes 5, so this yields 0 to 4.
        result = Random.Range(0, 5);
        if (listUnique.Count == 0)
        {
            return result;
        }
        // On a clash, the lowest free row is taken: with rows 0 and 2 used and 2 drawn, the result
        // is 1. If all five are used, the drawn row is returned even though it repeats.
        if (listUnique.Contains(result))
        {
            for (int i = 0; i <= 4; i++)
            {
                if (!listUnique.Contains(i))
                {
                    result = i;
                    break;
                }
            }
        }

        return result;
    }

    public static void SendStartLevel(int currentLevel, int totalGems, int totalCoins)
    {
        // Only sent when online; unlike the other senders, there is no offline save.
        if (ConnectionManager.Instance.isOnline)
        {
            ConnectionManager.Instance.Send(new CSELevelStartReq(currentLevel, totalGems, totalCoins));
        }
    }

    public static void SendUseGemAndCoinInGame()
    {
        if (ConnectionManager.Instance.isOnline)
        {
            ConnectionManager.Instance.Send(new CSEUseGemCoinsReq(GameManager.GetInstance.gemUseInGame, GameManager.GetInstance.coinUseInGame, string.Empty));
        }
        else
        {
            CSEUseGemCoinsReq.SaveJson(GameManager.GetInstance.gemUseInGame, GameManager.GetInstance.coinUseInGame, string.Empty);
        }
    }

    public static void SendUseMagic(int id)
    {
        if (ConnectionManager.Instance.isOnline)
        {
            ConnectionManager.Instance.Send(new CSEUseMagicReq(id));
        }
        else
        {
            CSEUseMagicReq.SaveJson(id);
        }
    }

    public static void SendStatsLevelComplete(bool state)
    {
        var totalGems = GameSharePref.GetCurrentGems();
        var totalCoins = GameSharePref.GetCurrentCoins();
        // The first two entries of the star task data are passed as the last two request values.
        var data = StarManager.GetInstance.GetDataTasks();
        
        if (ConnectionManager.Instance.isOnline)
        {
            ConnectionManager.Instance.Send(new CSELevelCompleteReq(GameManager.GetInstance.currentLevel, totalGems, totalCoins, state ? StarManager.GetInstance.starFinish : 0, GameManager.GetInstance.gameTimer, data[0], data[1]));
        }
        else
        {
            // Offline, a result is saved only for the highest reached level and only when at least
            // one star was earned.
            if (GameSharePref.GetMaxCurrentLevel() == GameManager.GetInstance.currentLevel && StarManager.GetInstance.starFinish > 0)
            {
                // A failed level (state false) records 0 stars.
                CSELevelCompleteReq.SaveJson(GameManager.GetInstance.currentLevel, totalGems, totalCoins, state ? StarManager.GetInstance.starFinish : 0, GameManager.GetInstance.gameTimer, data[0], data[1]);
            }
        }
    }

    public static TroopIconHandler GetTroop(string troopName, List<TroopIconHandler> list)
    {
        TroopIconHandler troop = null;
        // An unknown troop name gives a default pair with a null Value: it has no candidates.
        var entry = troopDictAutoMode.SingleOrDefault(d => d.Key == troopName);
        var troops = entry.Value ?? new List<string>();
        for (int i = 0; i < troops.Count; i++)
        {
            // The first icon that begins with the candidate's name is taken.
            troop = list.FirstOrDefault(d => d.troopAI.name.StartsWith(troops[i]));
            if (troop != null)
            {
                return troop;
            }
        }
        // Null when no candidate matches any icon, including for unknown names.
        return null;
    }

    public static void SetNewTroop(string prefix)
    {
        PlayerPrefs.SetInt("new_troop_" + prefix, 1);
    }

    public static bool IsNewTroop(string prefix)
    {
        // GetInt returns 0 for a missing key, so a troop never flagged reads as not new.
        return PlayerPrefs.GetInt("new_troop_" + prefix) == 1;
    }

    public static void UpdateBattleJsonOldVersion(BattleData.Element[] elements)
    {
        foreach (var item in elements)
        {
            // Elements that already have a positive age are left unchanged.
            if (item.age > 0)
            {
                continue;
            }
            
            // Columns form bands of three: 0–2 get age 1, 3–5 age 2, 6–8 age 3, and 9 or more age
            // 4. Negative columns fall into the first band.
            if (item.column < 3)
            {
                item.age = 1;
            }
            else if (item.column < 6)
            {
                item.age = 2;
            }
            else if (item.column < 9)
            {
                item.age = 3;
            }
            else
            {
                item.age = 4;
            }
        }
    }
}
