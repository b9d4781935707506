/*
 * The program's main object. Instance looks for a RenbeDorMain in the scene or creates one that
 * survives scene loads. Awake copies the game id into RenbeDorContext and starts Facebook
 * initialisation. Init restores the saved login fields and reads the server address from
 * RenbeDorSettings. Start records the screen and device data and opens the connection. Update runs
 * queued incoming messages, and the Show methods attach panel components to this object.
 */
using UnityEngine;

public class RenbeDorMain : MonoBehaviour {
	
	private static RenbeDorMain _instance;

	/// <summary>
	/// serverIP and serverPort are set only in Init, so Init must run before Start for the
	/// connection to use the configured server. Otherwise the connection starts with null and 0.
	/// </summary>
	private string serverIP;
	private int serverPort;

	public static float ratio = 0;
	
	public static RenbeDorMain Instance {
		get {
			if (_instance == null) {
				_instance = GameObject.FindObjectOfType<RenbeDorMain>();
				
				if (_instance == null) {
					GameObject go = new GameObject("[RenbeDorMain]");
					_instance = go.AddComponent<RenbeDorMain>();
					
					//Tell unity not to destroy this object when loading a new scene
					DontDestroyOnLoad(go);
				}
			}
			
			return _instance;
		}
	}

    void Awake()
    {
        RenbeDor.RenbeDorContext.appId = RenbeDorSettings.GameId;

        FB.Init(OnInitComplete, OnHideUnity);
    }

    private void OnInitComplete(){
        Debug.Log("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);
    }

    private void OnHideUnity(bool isGameShown){
        Debug.Log("Is game showing? ");
    }
	
	// Use this for initialization
	void Start () {

        // The screen aspect relative to a 640 by 960 reference. For 1920 by 1080: (1920 * 960) /
        // (1080 * 640) = 1843200 / 691200, about 2.67.
        ratio = (float)(Screen.width * 960) / (Screen.height * 640);

        RenbeDor.RenbeDorContext.imei = SystemInfo.deviceUniqueIdentifier;

        RenbeDor.RenbeDorContext.deviceInfo = string.Format(
			"deviceModel:{0}, deviceName:{1}, deviceType:{2}, operatingSystem:{3}, systemMemorySize:{4}",
			SystemInfo.deviceModel,
			SystemInfo.deviceName,
			SystemInfo.deviceType,
			SystemInfo.operatingSystem,
			SystemInfo.systemMemorySize
		);

        RenbeDor.RenbeDorContext.screenWidth = Screen.width;
        RenbeDor.RenbeDorContext.screenHeight = Screen.height;

		RenbeDor.ConnectionManager.Instance.Start(serverIP, serverPort);
	}
	
	public void Init()
	{
        // These fields are restored from the values that DataManager stored under these keys.
        RenbeDor.RenbeDorContext.username = RenbeDor.DataManager.Instance.GetString("username");
        RenbeDor.RenbeDorContext.password = RenbeDor.DataManager.Instance.GetString("password");
        RenbeDor.RenbeDorContext.type = RenbeDor.DataManager.Instance.GetInt("usertype");
        RenbeDor.RenbeDorContext.fullname = RenbeDor.DataManager.Instance.GetString("fullname");
        RenbeDor.RenbeDorContext.country = RenbeDor.DataManager.Instance.GetString("country");

        serverIP = RenbeDorSettings.ServerIP;
        serverPort = RenbeDorSettings.ServerPort;

        Debug.Log("serverIP" + serverIP);
        
        // A missing address is only logged; execution continues and Start still tries to connect.
        if (serverIP == string.Empty || serverPort == 0)
        {
            Debug.LogError("Open RenbeDor/RenbeDor Settings to fill ServerIP and ServerPort first!");
        }
	}
	
	// Update is called once per frame
	void Update ()
	{
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if(RenbeDor.RenbeDorContext.showNewGameOnQuit == 1){

            }
        }
        
		// Takes from the front of the list, so queued messages run in arrival order; one per frame.
		if(RenbeDor.RenbeDorContext.incomingMessages.Count > 0){
            // Every queued entry must be a MessageIn, or the cast throws.
            RenbeDor.MessageIn message = (RenbeDor.MessageIn)RenbeDor.RenbeDorContext.incomingMessages[0];
			RenbeDor.RenbeDorContext.incomingMessages.RemoveAt(0);
			message.execute();
		}
	}
	
	public void Quit()
	{
        Application.Quit();
	}
	
	public void ShowFullAds(string url_image, string url_download)
	{
        // Each call adds another component, so repeated calls stack panels on the same object.
        PanelFullAds popup = gameObject.AddComponent<PanelFullAds>();
        popup.SetParams(url_image, url_download);
	}
    
    public void ShowTopup(RenbeDor.SCShopListRsp scShopListRsp)
    {
        PanelTopup popup = gameObject.AddComponent<PanelTopup>();
        popup.SetParams(scShopListRsp);
    }

    public void ShowMessage(string title, string message, string url_download)
    {
        PanelPopupMessage popup = gameObject.AddComponent<PanelPopupMessage>();
        popup.SetParams(title, message, url_download);
    }
    
    public void HideMiniAds()
    {
        // A PanelMiniAds must be attached to this object; otherwise GetComponent returns null and
        // the call throws.
        gameObject.GetComponent<PanelMiniAds>().DestroySelf();
    }
}
