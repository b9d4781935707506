/*
 * Creates battle units and timed level events from pooled prefabs. Awake caches two tagged sets of
 * spawn points sorted by name, so an array index serves as a row. The level-driven paths schedule
 * one delayed coroutine per entry. After each full pass they replay the subset whose spawn times
 * fall inside the level's respawn window, repeating while that subset is not empty. The SC methods
 * place a named unit at once and can log it to the battle history. Every unit path pools the
 * prefab under a spawn point, sets its local x and sort order, and calls PutToMap after a short
 * delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class Spawner : MonoBehaviour {

    /// <summary>
    /// Enemy spawns are parented under spawnTroops entries but take their starting x from the
    /// spawnEnemies entry with the same row index.
    /// </summary>
    GameObject[] spawnEnemies;
    GameObject[] spawnTroops;

    GameObject spawnRow;
    GameObject spawnTroop;

    int i;

    float posEnemySpawn;

    /// <summary>
    /// A scratch vector shared by every spawn coroutine. Each coroutine sets it and applies it with
    /// no yield in between, so none sees another's values.
    /// </summary>
    Vector3 pos;
    Vector3 posRangeEnd;

    private static Spawner instance;

    public static Spawner GetInstance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<Spawner>();
            }

            return instance;
        }
    }

    private void Awake()
    {
        // OrderBy uses string ordering of the names, so spawn object names must sort in row order
        // for index i to mean row i.
        spawnEnemies = GameObject.FindGameObjectsWithTag(Constants.TAG_PriraRio_SPAWNER_ENEMIES).OrderBy(d => d.name).ToArray();
        spawnTroops = GameObject.FindGameObjectsWithTag(Constants.TAG_PriraRio_SPAWNER_TROOPS).OrderBy(d => d.name).ToArray();
    }

    /// <summary>
    /// Counts spawns finished in the current pass; it is reset to 0 when a pass completes.
    /// </summary>
    private int indexSpawn;
    private LevelData.Enemy[] enemies;
    List<LevelData.Enemy> respawnEnemies = new List<LevelData.Enemy>();
    public void StartSpawnerEnemy(LevelData.Enemy[] list)
    {
        enemies = list;
        // Entries whose spawnTime falls inside the inclusive respawn window are kept for later
        // passes. With min 10 and max 30, entries at 5, 12 and 30 keep only 12 and 30.
        for (int i = 0; i < list.Length; i++)
        {
            LevelData.Enemy item = list[i];
            if(item.spawnTime >= GameManager.GetInstance.levelData.timeReSpawnMin && item.spawnTime <= GameManager.GetInstance.levelData.timeReSpawnMax)
            {
                respawnEnemies.Add(item);
            }
        }
        foreach (LevelData.Enemy item in list)
        {
            StartCoroutine(Spawn(item, false));
        }
    }
    
    void StartContinueEnemy()
    {
        for (int i=0; i< respawnEnemies.Count; i++)
        {
            LevelData.Enemy item = respawnEnemies[i];
            StartCoroutine(Spawn(item, true));
        }
    }

    IEnumerator Spawn(LevelData.Enemy item, bool again)
    {
        // The first pass waits spawnTime. Respawn passes subtract timeReSpawnMin, so with min 10
        // the entries at 12 and 30 reappear 2 and 20 seconds after the pass starts.
        yield return new WaitForSeconds(again ? item.spawnTime - GameManager.GetInstance.levelData.timeReSpawnMin : item.spawnTime);
        int row = item.spawnPos.row;
        // Parent choice: a non-negative row picks spawnTroops[row], and the danger area can
        // replace it when the level allows. A null result falls back to a random index from 0 to
        // 4.
        GameObject spawnEnemy= null;
        if (row >= 0)
        {
            spawnEnemy = spawnTroops[row];
        }

        if (GameManager.GetInstance.areaDanger.IsDanger() && GameManager.GetInstance.levelData.enemyCanAutoProtectCastle)
        {
            spawnEnemy = GetSpawnByName(GameManager.GetInstance.areaDanger.GetSpawnDanger());
        }

        if (spawnEnemy == null)
        {
            spawnEnemy = spawnTroops[Random.Range(0, 5)];
        }

        // A negative row -n means index n - 1 and overrides both the danger choice and the random
        // choice; row -3 gives index 2.
        if (row < 0)
        {
            row = Mathf.Abs(row) - 1;
            spawnEnemy = spawnTroops[row];
        }
        // The x anchor always follows row, even when the parent was switched to the danger spawn.
        spawnRow = spawnEnemies[row];
        TroopAI enemy = ConfigGame.GetInstance.GetEnemyByName(item.name);
        Transform trans = PoolUtils.Spawn(Constants.POOL_TROOPS, enemy.transform, Vector3.zero, spawnEnemy.transform.rotation,spawnEnemy.transform);
        // The check runs on the prefab. Walls and towers also receive the level entry through
        // TowerAI.
        if (enemy.IsWall() || enemy.IsTower())
        {
            trans.GetComponent<TowerAI>().PutEnemyData(item);
        }
        TroopAI enm = trans.GetComponent<TroopAI>();

        pos.x = spawnRow.transform.localPosition.x;
        pos.y = 0;
        pos.z = 0;
        trans.localPosition = pos;
        // A positive column replaces the anchor x; a column of 0 or below keeps it.
        if (item.spawnPos.col > 0)
        {
            pos.x = Utils.GetPositionSpawnEnemy(item.spawnPos.col);
            pos.y = 0;
            trans.localPosition = pos;
        }

        // The cast truncates z before multiplying. For z = 3.7 the base is 15, so walls and towers
        // draw at 16, bosses at 13 and all others at 15.
        if (enm.IsWall() || enm.IsTower())
        {
            Utils.SortOrderToolkit2D(enm.troopSprite, (int)spawnEnemy.transform.localPosition.z * 5 + 1);
        }else if (enm.isBoss)
        {
            Utils.SortOrderToolkit2D(enm.troopSprite, (int)spawnEnemy.transform.localPosition.z * 5 -2);
        }
        else
        {
            Utils.SortOrderToolkit2D(enm.troopSprite, (int)spawnEnemy.transform.localPosition.z * 5);
        }

        enm.PutSpawnerEnemy(item.traces);

        if (again)
        {
            enm.setDefine(true, item);
        }
        StartCoroutine(StartEnemyWalk(enm));
        indexSpawn++;
        // Each coroutine compares against its own pass size: the first pass against
        // enemies.Length, later ones against respawnEnemies.Count. Every completed pass starts a
        // new respawn pass.
        if(indexSpawn >= (again? respawnEnemies.Count : enemies.Length))
        {
            indexSpawn = 0;
            StartContinueEnemy();
        }
        // The sound comes from the prefab's soundType, not from the spawned instance.
        SoundTrackManager.GetInstance.PlaySoundSpawn(enemy.soundType);
    }

    IEnumerator StartEnemyWalk(TroopAI enm)
    {
        yield return new WaitForSeconds(0.016f);
        enm.PutToMap();
    }

    private int indexSpawnTroop;
    private LevelData.Troop[] troops;
    List<LevelData.Troop> respawnTroops = new List<LevelData.Troop>();
    public void StartSpawnerTroop(LevelData.Troop[] list)
    {
        // Uses the same respawn-window filtering and scheduling as StartSpawnerEnemy, with the
        // troop counters.
        troops = list;
        for (int i = 0; i < list.Length; i++)
        {
            LevelData.Troop item = list[i];
            if (item.spawnTime >= GameManager.GetInstance.levelData.timeReSpawnMin && item.spawnTime <= GameManager.GetInstance.levelData.timeReSpawnMax)
            {
                respawnTroops.Add(item);
            }
        }
        foreach (LevelData.Troop item in list)
        {
            StartCoroutine(SpawnTroop(item,false));
        }
    }

    void StartContinueTroop()
    {
        for (int i = 0; i < respawnTroops.Count; i++)
        {
            LevelData.Troop item = respawnTroops[i];
            StartCoroutine(SpawnTroop(item,true));
        }
    }

    IEnumerator SpawnTroop(LevelData.Troop item,bool reSpawn)
    {
        yield return new WaitForSeconds(reSpawn ? item.spawnTime - GameManager.GetInstance.levelData.timeReSpawnMin : item.spawnTime);
        int row = item.spawnPos.row;
        // Troops map negative rows the same way but have no danger override or random fallback.
        // Utils.GetSpawnByRow supplies both the parent and the x anchor.
        if(row < 0)
        {
            row = Mathf.Abs(row) - 1;
        }

        GameObject spawnTroop = Utils.GetSpawnByRow(row);
        TroopAI troop = ConfigGame.GetInstance.GetTroopByName(item.name);
        Transform trans = PoolUtils.Spawn(Constants.POOL_TROOPS, troop.transform, Vector3.zero,spawnTroop.transform.rotation,spawnTroop.transform);
        TroopAI trp = trans.GetComponent<TroopAI>();

        pos.x = spawnTroop.transform.localPosition.x;
        pos.y = 0;
        pos.z = 0;
        trans.localPosition = pos;
        if (item.spawnPos.col > 0)
        {
            pos.x = Utils.GetPositionSpawnTroop(item.spawnPos.col);
            pos.y = 0;
            trans.localPosition = pos;
        }

        // Uses the same truncated-z sort order as enemies, with no boss offset.
        if (trp.IsWall() || trp.IsTower())
        {
            Utils.SortOrderToolkit2D(trp.troopSprite, (int)spawnTroop.transform.localPosition.z * 5 + 1);
        }else
        {
            Utils.SortOrderToolkit2D(trp.troopSprite, (int)spawnTroop.transform.localPosition.z * 5);
        }

        trp.PutSpawnerTroop(item.traces);

        if (reSpawn)
        {
            trp.setDefine(true, item);
        }

        StartCoroutine(StartEnemyWalk(trp));
        indexSpawnTroop++;
        if (indexSpawnTroop >= (reSpawn ? respawnTroops.Count : troops.Length))
        {
            indexSpawnTroop = 0;
            StartContinueTroop();
        }
    }

    /// <summary>
    /// Waits the same delay as StartEnemyWalk but calls PutToMapTroopSpawnAuto instead of PutToMap.
    /// </summary>
    IEnumerator StarTroopWalk(TroopAI trp)
    {
        yield return new WaitForSeconds(0.016f);
        trp.PutToMapTroopSpawnAuto();
    }


    #region spawn hiiden obs

    IEnumerator SpawnHiddenObject(LevelData.HiddenObject item)
    {
        yield return new WaitForSeconds(item.time);
        HiddenObstacle hiddenObs = ConfigGame.GetInstance.GetHiddenObjectByName(item.name);
        // An unknown name ends the coroutine without spawning anything.
        if (hiddenObs == null) yield break;
        // Unity's integer Random.Range excludes its max, so row 1 with offset 2 draws from -1 to
        // 2. Abs folds that to 0 to 2, and % 5 keeps the result within 0 to 4.
        int row = Mathf.Abs(Random.Range(item.pos.row - item.rowOffset, item.pos.row + item.rowOffset));
        int col = Mathf.Abs(Random.Range(item.pos.col - item.colOffset, item.pos.col + item.colOffset));
        row = row % 5;
        spawnTroop = Utils.GetSpawnByRow(row);
        Transform trans = PoolUtils.Spawn(Constants.POOL_OBS, hiddenObs.transform, spawnTroop.transform.position,
        Quaternion.identity, spawnTroop.transform);
        HiddenObstacle hiddenSpawn = trans.GetComponent<HiddenObstacle>();
        // Only x of this position is used; the object sits at y 0 under the row's spawn point.
        Vector3 pos = Utils.GetPositionFromSpawnTroop(spawnTroop.transform.parent.gameObject, item.pos.col, item.pos.row);
        hiddenSpawn.transform.localPosition = new Vector3(pos.x, 0);
        hiddenSpawn.ConfigHiddenObstacle(item);
    }

    public void StartSpawnerHiddenObject(LevelData.HiddenObject[] list)
    {
        foreach (LevelData.HiddenObject item in list)
        {
            StartCoroutine(SpawnHiddenObject(item));
        }
    }

    #endregion


    #region spawn alert

    public void StartSpawnAlertTraces(LevelData.AlertTrace[] list)
    {
        foreach (LevelData.AlertTrace item in list)
        {
            StartCoroutine(SpawnAlert(item));
        }
    }

    IEnumerator SpawnAlert(LevelData.AlertTrace alert)
    {
        yield return new WaitForSeconds(alert.time);
        SoundTrackManager.GetInstance.PlayAlert();
        NoticeGame.GetInstance.ShowSmallText(alert.alert,0.5f, 1.5f);
    }

    #endregion

    /// <summary>
    /// Matches by name against spawnTroops. With no match it returns spawnEnemies[0], the first
    /// enemy anchor in name order.
    /// </summary>
    public GameObject GetSpawnByName(GameObject spawn)
    {
        foreach (GameObject item in spawnTroops)
        {
            if (item.name == spawn.name)
                return item;
        }

        return spawnEnemies[0];
    }

    /// <summary>
    /// A missing name returns 0, which looks the same as a match in the first row.
    /// </summary>
    public int GetIndexRowBySpawn(GameObject spawn)
    {
        for(int i =0; i < spawnTroops.Length; i++)
        {
            if (spawn.name == spawnTroops[i].name)
            {
                return i;
            }
        }

        return 0;
    }

    /// <summary>
    /// Holds the free columns 1 to 7 in each row for walls and towers placed by the SC methods.
    /// Enemy and troop placements draw from the same lists, which the shown code never refills.
    /// </summary>
    Dictionary<int, List<int>> towerCols = new Dictionary<int, List<int>>()
    {
        {0,new List<int>{1,2,3,4,5,6,7} },
        {1,new List<int>{1,2,3,4,5,6,7} },
        {2,new List<int>{1,2,3,4,5,6,7} },
        {3,new List<int>{1,2,3,4,5,6,7} },
        {4,new List<int>{1,2,3,4,5,6,7} }
    };

    int GetCol(int row)
    {
        // Picks and removes a random free column: row 2 drawing 4 leaves {1,2,3,5,6,7}. After
        // seven picks in one row the list is empty; Random.Range(0, 0) returns 0 and ElementAt
        // throws ArgumentOutOfRangeException.
        List<int> freeCols = towerCols.SingleOrDefault(d => d.Key == row).Value;
        int col = freeCols.ElementAt(Random.Range(0, freeCols.Count));
        freeCols.Remove(col);
        towerCols[row] = freeCols;
        return col;
    }

    /// <summary>
    /// Passes -1 as the time, which skips the history record.
    /// </summary>
    public void SCSpawnEnemy(string name,int row,int col)
    {
        SCSpawnEnemy(name, row, col, -1);
    }

    public void SCSpawnEnemy(string name,int row,int col,float time)
    {
        GameObject spawnEnemy = spawnTroops[row];
        GameObject spawnRow = spawnEnemies[row];

        // The danger override is skipped while BattleFight.IsPlayHistory is set.
        if (GameManager.GetInstance.areaDanger.IsDanger() && !BattleFight.IsPlayHistory)
        {
            spawnEnemy = GetSpawnByName(GameManager.GetInstance.areaDanger.GetSpawnDanger());
        }
        TroopAI enemy = ConfigGame.GetInstance.GetTroopNetworkByName(name);
        Transform trans = PoolUtils.Spawn(Constants.POOL_TROOPS, enemy.transform, Vector3.zero, spawnEnemy.transform.rotation, spawnEnemy.transform);
        TroopAI enm = trans.GetComponent<TroopAI>();
        enm.FlipFace();
        // After FlipFace, rangeEnd's local x is negated and y is kept. z comes from the
        // posRangeEnd field, which the shown code never sets, so it stays 0.
        Vector3 vectorLocal = enm.rangeEnd.localPosition;
        posRangeEnd.x = -vectorLocal.x;
        vectorLocal = enm.rangeEnd.localPosition;
        posRangeEnd.y = vectorLocal.y;
        enm.rangeEnd.localPosition = posRangeEnd;

        Vector3 posSpawner = spawnRow.transform.localPosition;
        pos.x = posSpawner.x;
        pos.y = 0;
        pos.z = 0;
        trans.localPosition = pos; 
        // Walls and towers take a free column from GetCol. Other units use column 0 and keep the
        // anchor x, whatever col was passed in.
        if (enm.IsWall() || enm.IsTower())
        {
            col = GetCol(row);
            Debug.Log(col);
        }
        else
        {
            col = 0;
        }
        // Row is recomputed from the parent actually used, so after a danger override the history
        // entry records that row.
        row = GetIndexRowBySpawn(spawnEnemy);
        Debug.Log("row : " + row + " ||  col : " + col);
        if (time != -1)
        {
            BattleHistoryFight.Instance.PutHistoryTroop(new BattleHistoryData.HistoryTroop() { troopName = name, row = row, column = col, time= time }, true);
        }
            
        if (col > 0)
        {
            pos.x = Utils.GetPositionSpawnEnemy(col);
            pos.y = 0;
            trans.localPosition = pos;
        }

        // Set only for towers placed this way; level-spawned towers get PutEnemyData instead.
        if (enm.IsTower())
        {
            enm.GetComponent<TowerAI>().IsNotBuildingTower = true;
        }

        if (enm.IsWall() || enm.IsTower())
        {
            Utils.SortOrderToolkit2D(enm.troopSprite, (int)spawnEnemy.transform.localPosition.z * 5 + 1);
        }
        else
        {
            Utils.SortOrderToolkit2D(enm.troopSprite, (int)spawnEnemy.transform.localPosition.z * 5);
        }
        StartCoroutine(SCWalk(enm));
        SoundTrackManager.GetInstance.PlaySoundSpawn(enemy.soundType);
    }

    IEnumerator SCWalk(TroopAI enm)
    {
        yield return new WaitForSeconds(0.016f);
        enm.PutToMap();
    }

    public void SCSpawnTroop(string name, int row, int col)
    {
        SCSpawnTroop(name, row, col, -1);
    }

    public void SCSpawnTroop(string name,int row,int col,float timeDeploy)
    {
        // Unlike SCSpawnEnemy, there is no flip, no danger override and no row recompute; the
        // history entry gets the row as passed.
        GameObject spawnTroop = Utils.GetSpawnByRow(row);
        TroopAI troop = ConfigGame.GetInstance.GetTroopByName(name);
        Transform trans = PoolUtils.Spawn(Constants.POOL_TROOPS, troop.transform, Vector3.zero, spawnTroop.transform.rotation, spawnTroop.transform);
        TroopAI trp = trans.GetComponent<TroopAI>();

        pos.x = spawnTroop.transform.localPosition.x;
        pos.y = 0;
        pos.z = 0;
        trans.localPosition = pos;
        if (trp.IsWall() || trp.IsTower())
        {
            col = GetCol(row);
        }
        else
        {
            col = 0;
        }
        if (col > 0)
        {
            pos.x = Utils.GetPositionSpawnTroop(col);
            pos.y = 0;
            trans.localPosition = pos;
        }

        if (timeDeploy != -1)
        {
            BattleHistoryFight.Instance.PutHistoryTroop(new BattleHistoryData.HistoryTroop() { troopName = name, row = row, column = col, time = timeDeploy }, false);
        }
        if (trp.IsWall() || trp.IsTower())
        {
            Utils.SortOrderToolkit2D(trp.troopSprite, (int)spawnTroop.transform.localPosition.z * 5 + 1);
        }
        else
        {
            Utils.SortOrderToolkit2D(trp.troopSprite, (int)spawnTroop.transform.localPosition.z * 5);
        }

        StartCoroutine(SCWalk(trp));
    }
}
