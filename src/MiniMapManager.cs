/*
 * Draws the mini-map. Troops register through AddTroop and RemoveTroop. Once per second every icon
 * goes back to the pool, and a new icon is spawned for each tracked troop under the mini-map row
 * whose name matches the troop's parent. The troop's tag decides between the player icon and the
 * enemy icon. Navigate markers are shown one at a time by name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;

public class MiniMapManager : MonoBehaviour {

	private static MiniMapManager instance;
	public static MiniMapManager GetInstance {
		get {
			if (instance == null)
				instance = GameObject.FindObjectOfType <MiniMapManager> ();
			return instance;
		}
	}

	public Transform[] spawnTroops;
	public GameObject[] navigates;

	public Transform icon;
	public Transform iconEnemy;
	private GameObject[] troops;
	private GameObject[] enemies;

	private float ratio;

	private WaitForSeconds wait;
	private Vector3 posTroop;
	private Vector3 posEnemy;

	List<Transform> troopList = new List<Transform> ();
	List<Transform> iconList = new List<Transform> ();


	void Start () {
		wait = new WaitForSeconds (1);
		// Maps the full map width onto 175 mini-map units.
		ratio = 175 / (GameManager.GetInstance.levelData.mapWidth * Constants.TILE_WIDTH);
		StartCoroutine (OnUpdate ());
	}

	IEnumerator OnUpdate ()
	{
		while (true) {
			yield return wait;
			Clear ();

			foreach (var item in troopList) {
				string parentName = item.parent.name;

				foreach (var child in spawnTroops) {
					if (string.Equals (parentName, child.name, System.StringComparison.OrdinalIgnoreCase)) {
						Transform iconObj = PoolManager.Pools ["Icons"].Spawn (string.Equals (item.GetComponent<TroopAI> ().myTag, "PriraRio-Troops", System.StringComparison.OrdinalIgnoreCase) ? icon : iconEnemy);
						iconObj.parent = child;
						// The troop's local x is divided by 100 and scaled, so x 500 with a ratio
						// of 0.1 gives 0.5. A troop whose parent matches no row gets no icon.
						posTroop.x = item.localPosition.x / 100 * ratio;
						posTroop.y = 0;
						iconObj.localPosition = posTroop;
						iconList.Add (iconObj);
						break;
					}
				}
			}
		}
	}

	void Clear ()
	{
		foreach (var icon in iconList) {
			PoolUtils.DeSpawn ("Icons", icon, GameManager.GetInstance.IconPool);
		}
		iconList.Clear ();
	}

	public void ShowNavigate (string name)
	{
		foreach (var item in navigates) {
			// Only the marker named after the given name plus "_navigate" is shown; every other
			// marker is hidden.
			if (item.name == name + "_navigate") {
				item.SetActive (true);
			} else {
				item.SetActive (false);
			}
		}
	}

	public void HideNavigate ()
	{
		foreach (var item in navigates) {
			item.SetActive (false);
		}
	}

	public void AddTroop (Transform trans)
	{
		troopList.Add (trans);
	}

	public void RemoveTroop (Transform trans)
	{
		troopList.Remove (trans);
	}
}
