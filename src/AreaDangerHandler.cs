/*
 * Tracks which troops have entered this trigger area, grouped by the spawn object that parents
 * each troop, and picks a spawn to respond to. OnTriggerEnter2D adds troops, RemoveTroop takes
 * them out, IsDanger reports whether any remain, and GetSpawnDanger prefers spawns with a troop
 * casting castle. areaDict is only created in Start.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AreaDangerHandler : MonoBehaviour {
    /// <summary>
    /// Key is the parent GameObject of a troop's transform; the value holds that spawn's troops
    /// currently inside the area.
    /// </summary>
    public IDictionary<GameObject, List<TroopAI>> areaDict {
        get;
        set;
    }

    private int danger = 0;

    private HashSet<GameObject> protectedList = new HashSet<GameObject>();

    void Start() {
        areaDict = new Dictionary<GameObject, List<TroopAI>>();
    }

    /// <summary>
    /// Only "PriraRio-Troops" colliders count. The troop's parent GameObject is used as the key, and
    /// the same troop is never listed twice.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col) {
        if(string.Equals (col.tag, "PriraRio-Troops", System.StringComparison.Ordinal)) {
            TroopAI troopAI = col.GetComponent<TroopAI>();
            GameObject spawn = troopAI.troopTransform.parent.gameObject;
            // A missing key yields the default pair, whose Value is null, so a new list is
            // started.
            List<TroopAI> lst = areaDict.SingleOrDefault(d => d.Key.Equals(spawn)).Value; 
            if (lst == null) {
                lst = new List<TroopAI>();
                lst.Add (troopAI);
                areaDict.Add(spawn, lst);
            }
            else {
                if(!lst.Exists(d => d.Equals(troopAI))) {
                    lst.Add(troopAI);
                    areaDict[spawn] = lst;
                }
            }            
        }
    }

    public GameObject GetSpawnDanger() {
        this.protectedList.Clear();
        foreach (GameObject spawn in areaDict.Keys) {
            List<TroopAI> lst = areaDict.SingleOrDefault (d => d.Key.Equals (spawn)).Value;
            foreach (TroopAI troop in lst) {
                if (troop.castingCastle && !protectedList.Contains (spawn)) {
                    protectedList.Add (spawn);
                }
            }

        }
        if (protectedList.Count > 0 ) {
            return protectedList.ElementAtOrDefault (Random.Range (0, protectedList.Count));
        }
        // With no protected spawn, a random index over all spawns is taken from the count-sorted
        // order; an empty areaDict gives the default pair, so null is returned.
        GameObject mostDanger = areaDict.OrderByDescending (d => d.Value.Count)
                .ElementAtOrDefault (Random.Range (0, areaDict.Count)).Key;
        return mostDanger;
    }

    public void RemoveTroop(TroopAI troopAI) {
        if(areaDict == null || areaDict.Count == 0)
            return;
        GameObject spawn = troopAI.troopTransform.parent.gameObject;
        List<TroopAI> lst = areaDict.SingleOrDefault(d => d.Key.Equals(spawn)).Value; 
        if(lst == null)
            return;
        if(lst.Count > 0 ) {
            // The spawn stays a key even when its list empties, so GetSpawnDanger can still return
            // it while IsDanger reports false.
            lst.Remove(troopAI);
        }        
        areaDict[spawn] = lst;
    }

    public bool IsDanger() {
        foreach (List<TroopAI> troops in areaDict.Values) {
            if(troops.Count > 0)
                return true;
        }
        return false;
    }
}
