/*
 * When clicked, copies this item's world id and coin value into the static WorldUtils fields, asks
 * to join that map, and loads BoardScene.
 */
using UnityEngine;

public class ItemWorld : MonoBehaviour {
    public int worldID;
    public float coin;

    public void OnClick()
    {
        WorldUtils.worldID = this.worldID;
        WorldUtils.worldCoin = coin;
        ClientConnection.GetInstance.SendJoinMap(worldID);
        Application.LoadLevel("BoardScene");
    }

}

public class WorldUtils
{
	public static int worldID;
    public static float worldCoin;
}
