/*
 * Presents a newly unlocked troop. Show spawns its prefab from the "Troops" pool under put, plays
 * the idle pose, shows its trimmed name and records it through Utils.SetNewTroop. Clicks are
 * ignored until OnFinish runs, and after that any click loads the map scene.
 */
using UnityEngine;
using PriraDor;

public class PopupShowNewTroop : MonoBehaviour {

    private static PopupShowNewTroop instance;
    public static PopupShowNewTroop GetInstance {
        get {
            if (instance == null) { instance = FindObjectOfType<PopupShowNewTroop>(); }
            return instance;
        }
    }

    public Transform put;
    public GameObject touchObj;
    public UILabel txtName;
    bool canTap;

    public void Show() {
        TroopIconHandler newTroop = ConfigGame.GetInstance.GetNewTroop();
        Transform troop = PoolUtils.Spawn("Troops",newTroop.troopAI.transform, Vector3.zero, Quaternion.identity, put);        
        troop.GetComponent<TroopAI>().IsTesting(TroopAnimationTesting.Idle);
        // The scale of 160 and layer 12 are set on the spawned copy only.
        troop.localScale = new Vector3(160,160,160);
        troop.localPosition = Vector3.zero;
        troop.GetComponent<tk2dSprite>().gameObject.layer = 12;
        txtName.text = newTroop.troopAI.troopName.Trim();
        Utils.SetNewTroop(newTroop.troopAI.prefix);
    }

    public void OnFinish() {
        touchObj.SetActive(true);
        canTap = true;
    }

    void Update() {
        if (Input.GetMouseButtonDown(0)) {
            if (!canTap) return;
            Application.LoadLevel("MapScene");
        }
    }
}
