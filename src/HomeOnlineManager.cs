/*
 * Reads the saved gem and coin counts in Awake. Start then shows the loading overlay and passes
 * those counts to ClientConnection.SendJoinOnline. The instance is found lazily in the scene.
 */
using UnityEngine;

public class HomeOnlineManager : MonoBehaviour{
    private static HomeOnlineManager instance;

    public static HomeOnlineManager GetInstance {
        get {
            if (instance == null) {
                instance = GameObject.FindObjectOfType<HomeOnlineManager>();
            }
            return instance;
        }
    }

    public GameObject panelInfo;
    public int gems { get; set; }
    public int coins { get; set; }

    void Awake() {
        // SendJoinMap and SendStartPlayGame read these same properties.
        gems = GameSharePref.GetCurrentGems();
        coins = GameSharePref.GetCurrentCoins();
    }

    void Start() {
        LoadingSystem.Instance.ShowLoading();
	ClientConnection.GetInstance.SendJoinOnline(gems, coins);
    }
 }
