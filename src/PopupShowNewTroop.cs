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
    bool touch;

    /// <summary>
    /// Spawns the newly unlocked troop in its idle animation under the display anchor, and records
    /// it through Utils.SetNewTroop.
    /// </summary>
    public void Show() {
        TroopIconHandler newTroop = ConfigGame.GetInstance.GetNewTroop();
        Transform obj = PoolUtils.Spawn("Troops",newTroop.troopAI.transform, Vector3.zero, Quaternion.identity, put);        
        obj.GetComponent<TroopAI>().IsTesting(TroopAnimationTesting.Idle);
        // A scale of 160 is applied after spawning under the anchor, so it is relative to that
        // parent.
        obj.localScale = new Vector3(160,160,160);
        obj.localPosition = Vector3.zero;
        obj.GetComponent<tk2dSprite>().gameObject.layer = 12;
        txtName.text = newTroop.troopAI.troopName.Trim();
        Utils.SetNewTroop(newTroop.troopAI.prefix);
    }

    public void OnFinish() {
        // Taps only lead to the map after OnFinish has been called.
        touchObj.SetActive(true);
        touch = true;
    }

    void Update() {
        if (Input.GetMouseButtonDown(0)) {
            if (!touch) return;
            Application.LoadLevel("MapScene");
        }
    }
}
