using UnityEngine;
using System.Collections;
using VelroRo;
using PriraDor;

/// <summary>
/// Can use this instance in the entire game
/// </summary>
[AddComponentMenu("SingletonScripts/GameContext")]
public class GameContext : UnityEngine.MonoBehaviour
{
    //These are used to be reffered depending on which scene will be loaded
    RankManager rankManager;
    HomeManager homeManager;
    BookManager bookManager;

    //These are used to store status and respone from Server
    public SCERankRespone rankData;
    string upgradeUrl;

    //Global
    public static string topupUrl;
    public bool isPlayingGame;  // Is playing a match or not
    public QueueMessage queueMessage = null; // Queue that store message when fighting
    public bool IsAsynGameState = false; // Do the respone from server for losing connection

    /// <summary>
    /// Set only by the Instance getter. The getter creates a persistent "[GameContext]" object on
    /// first access so later scene loads keep it.
    /// </summary>
    private static GameContext instance; //Instance of this class

    /// <summary>
    /// Instance of this class
    /// </summary>
    public static GameContext Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject singletonGameObject = new GameObject("[GameContext]");
                DontDestroyOnLoad(singletonGameObject);
                instance = singletonGameObject.AddComponent<GameContext>();
            }
            return instance;
        }
    }

    void Start()
    {
        // These are cached once when the object starts. Any of them may be null when the current
        // scene lacks that manager.
        rankManager = FindObjectOfType<RankManager>();
        homeManager = FindObjectOfType<HomeManager>();
        bookManager = FindObjectOfType<BookManager>();
    }

    ///Responses from the Server
    #region Reposnes

    /// <summary>
    /// Server will send Power and Exp updates to the GameContext.
    /// GameContext will update data and notice player 
    /// </summary>
    /// <param name="power">Total Power</param>
    /// <param name="exp">Total Exp</param>
    public void OnPowerUpdateResponse(int power, int exp)
    {
        // Power is a total, not a delta, and zero means "no power change", so the saved value is
        // left alone.
        if (power != 0)
        {
            GameSharePref.SaveCurrentPower(power);
            // The hint shows 2 seconds later and reads the saved power at that moment. A second
            // update within those 2 seconds is shown with the newer value.
            Invoke("ShowPowerupHint", 2f);
        }

        // Searched again instead of using the cached reference, because the scene may have changed
        // since Start.
        bookManager = FindObjectOfType<BookManager>();
        if (bookManager != null)
            bookManager.OnUpdatePower();

        // Experience is only announced here, never saved. Zero shows nothing.
        if (exp != 0)
        {
            // Online fights use size 50, 1000 max chars and distance 0.3. Otherwise the short
            // overload applies size 15 and -1.
            if(BattleFight.IsFightOnline)
                HintSystem.Instance.ShowHint("Your experience was increased to %d".Replace("%d", exp.ToString()), Vector3.zero, 1, 50, 1000, 0.3f);
            else
                HintSystem.Instance.ShowHint("Your experience was increased to %d".Replace("%d", exp.ToString()), Vector3.zero, 1);
        }
    }

    void ShowPowerupHint()
    {
        if(BattleFight.IsFightOnline)
            HintSystem.Instance.ShowHint("Your power was increased to %d".Replace("%d", GameSharePref.GetCurrentPower().ToString()), Vector3.zero, 1, 50, 1000, 0.3f);
        else
            HintSystem.Instance.ShowHint("Your power was increased to %d".Replace("%d", GameSharePref.GetCurrentPower().ToString()), Vector3.zero, 1);
    }


    /// <summary>
    /// Server will send the gems and coins to add to the saved totals
    /// </summary>
    /// <param name="gem">Gems to add</param>
    /// <param name="coins">Coins to add</param>
    /// <param name="message">Message to be showed</param>
    public void OnAddCoinRespone(int gem, int coins, string title,string message)
    {

        // Gems and coins are deltas added to the saved totals, so a negative value subtracts. Zero
        // skips the write.
        if (gem != 0)
        {
            var oldGem = GameSharePref.GetCurrentGems();
            GameSharePref.SaveCurrentGem(oldGem + gem);
        }

        if (coins != 0)
        {
            var oldCoin = GameSharePref.GetCurrentCoins();
            GameSharePref.SaveCurrentCoins(oldCoin + coins);
        }

        //Update if any scene is being shown
        var shopManager = FindObjectOfType<ShopManager>();
        if (shopManager != null)
            shopManager.UpdateCoinAndGem();

        var battlePanelUi = FindObjectOfType<BattlePanelUI>();
        if (battlePanelUi != null)
            battlePanelUi.UpdateTextCoin();

        var bookManager = FindObjectOfType<BookManager>();
        if (bookManager != null)
            bookManager.OnUpdatePower();

        // During a match the message goes through GameManager, otherwise through a popup.
        if (instance.isPlayingGame)
            GameManager.GetInstance.OnMessageReport(title, message);
        else
           PopupSystem.Instance.ShowPopupInform(title, message);
    }

    /// <summary>
    /// Player will be showed a message that the we want
    /// It will detect if the player is playing, it will determine which scene will be used
    /// </summary>
    /// <param name="message">Message</param>
    public void OnMessageReport(string title, string message)
    {
        if (instance.isPlayingGame)
            GameManager.GetInstance.OnMessageReport(title, message);
        else
            PopupSystem.Instance.ShowPopupInform(title, message);

    }

    /// <summary>
    /// Request Player to upgrade their game
    /// </summary>
    /// <param name="title">Title</param>
    /// <param name="message">Message</param>
    /// <param name="mustUpgrage">Force or not to upgrade the game</param>
    /// <param name="url">Url of the game new version</param>
    public void OnUpgradeReport(string title, string message, bool mustUpgrage, string url)
    {
        // Kept so the popup callbacks can open it after the player answers.
        upgradeUrl = url;

        // Only an empty string is swapped for the default text. Null passes through unchanged.
        title = title == string.Empty ? Language.INFORM_TITLE : title;
        message = message == string.Empty ? Language.UPGRAGE_GAME_MSG : message;

        if (instance.isPlayingGame)
            GameManager.GetInstance.OnUpgradeReport(title, message, mustUpgrage, url);
        else
            if (mustUpgrage)
                PopupSystem.Instance.ShowPopup(title, message, OnYesUpgrade, OnNoUpgrage);
            else
                PopupSystem.Instance.ShowPopup(title, message, OnYesUpgradeNoQuit, null);
    }

    void OnYesUpgrade()
    {
        Application.OpenURL(upgradeUrl);
        Application.Quit();
    }

    void OnYesUpgradeNoQuit()
    {
        Application.OpenURL(upgradeUrl);
    }

    void OnNoUpgrage()
    {
        Application.Quit();
    }
    #endregion

    /// <summary>
    /// Uploads the stored game state with its version, the user name and imei (asked for by
    /// GameSharePref.IncreseCurrentVersion); the server sends it back at login.
    /// </summary>
    void SendGameState()
    {
        if (RenbeDor.ConnectionManager.Instance.isOnline)
        {
            string json = GameSharePref.GetJsonFromPref();
            if (json != string.Empty)
                RenbeDor.ConnectionManager.Instance.Send(new CSEAsynGameStateReq(json, RenbeDor.RenbeDorContext.username, RenbeDor.RenbeDorContext.imei, GameSharePref.GetCurrentVersion()));
        }
    }

    #region MessageToPlayer

    /// <summary>
    /// If the player login successfully => try start the game
    /// </summary>
    public void OnLoginFBSuccess()
    {

        //Find HomeManager if it hasn't been processed
        if (homeManager == null)
            homeManager = FindObjectOfType<HomeManager>();
        //process login
        if (homeManager != null)
            homeManager.OnLoginSuccess();

    }

    /// <summary>
    /// Triggers to process rank respone received from Server
    /// </summary>
    /// <param name="data">Rank datas</param>
    public void OnRankRespone(SCERankRespone data)
    {
        // Stored before the fade so RankScene can read it after loading.
        rankData = data;
        AutoFade.LoadLevel("RankScene", HomeManager.FADE_TIME, HomeManager.FADE_TIME, HomeManager.COLOR);
    }

    #endregion

}
