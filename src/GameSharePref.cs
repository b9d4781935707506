/*
 * Stores the player's progress in PlayerPrefs and syncs it with a server through a JSON snapshot
 * carrying a version number. Many setters call IncreseCurrentVersion, which raises the version and
 * schedules GameContext's SendGameState. ParseFromJsonAndSaveToPref imports server data only when
 * its version is higher, with version bumps switched off during the import. GetJsonFromPref builds
 * the upload by taking the stored snapshot and overwriting its fields with current pref values.
 * Outgoing messages made offline wait in a numbered queue until SendAllQueueMKessage runs online.
 */
using System.Collections.Generic;
using RenbeDor;
using JsonFx.Json;
using UnityEngine;

public class GameSharePref : MonoBehaviour {
    /// <summary>
    /// Each name forms the key "upgradeTroop" plus name, both on import and export; a troop absent
    /// from this list is never synced.
    /// </summary>
    private static string[] troopName = new string[] {
        "club_man",
        "axe_man",
        "short_sword_man",
        "long_sword_man",
        "bow_man",
        "imp_bow_man",
        "comp_bow_man",
        "horse_archer",
        "scout",
        "calvary",
        "heavy_calvary",
        "a_chariot",
        "scythe_chariot",
        "chariot_archer",
        "elephan_archer",
        "hoplite",
        "phalanx",
        "stone_thrower",
        "catapult",
        "ballista",
        "small_wall",
        "medium_wall",
        "fortification",
        "watch_tower",
        "sentry_tower",
        "guard_tower"
    };

    /// <summary>
    /// Each string, including any spaces in it, is used verbatim as the PlayerPrefs key of that
    /// item's bought flag and as its key in upgradeItems.
    /// </summary>
    private static string[] upgradeAvatarNames = new string[] {
        "Armor-Item1-DragonShield",
        "Armor-Item2-LeatherHat",
        "Armor-Item5-GreatCuirass",
        "Armor-Item11-TitanHelm",
        "Armor-Item16-BarbedShield",
        "Attack-GreatTower",
        "Attack-Item3-BarbaricSmash",
        "Attack-Item4-SpearSharp",
        "Attack-Item6-AxeDouble",
        "Attack-Item7-StoneThrowerOfFire",
        "Attack-Item10-SwordOfIce",
        "Attack-Item14-ShadowKill",
        "Attack-Item15-BladeLong",
        "Cooldown time-Item20-wall",
        "Cooldown time-Item21-tower",
        "HP-Item8-MountainMight",
        "HP-Item12-EmeraldNecklace",
        "HP-Item13-LightWall",
        "HP-Item17-HeartNecklace",
        "HP-Item27-TalismanProtect",
        "HP-Item28-PowerDrop ",
        "HP-Item31-BlueeyeNecklace",
        "HP-Item32-RubiNecklace",
        "HP-Item33-FisheyePearl",
        "Speed attack-Item22-BlowAway",
        "Speed attack-Item23-DanceOfCutlass",
        "Speed attack-Item25-RainOfArrows ",
        "Speed-Item18- QuickMove ",
        "Speed-Item19-DarkHorse",
        "Speed-Item24-BootOfWind",
        "Speed-Item26-RockWheel",
        "Range-Item29-ArrowsOfGod",
        "Range-Item30-FlashLight"
    };

    /// <summary>
    /// On first use the troop_power text file is parsed, serialized and cached, so later calls
    /// return the cached JSON; the empty string marks "not yet cached". No version bump happens
    /// here.
    /// </summary>
    public static string GetTroopPowerJson() {
        string troopPowerJson = PlayerPrefs.GetString("trooppower", string.Empty);
        if (troopPowerJson == string.Empty) {
            TroopPower troopPower = LevelLoader.ParserDataFromTxtFile<TroopPower>("troop_power");
            string json = JsonWriter.Serialize(troopPower);
            PlayerPrefs.SetString("trooppower", json);
            return json;
        }

        return troopPowerJson;
    }

    /// <summary>
    /// The power value is kept outside the synced snapshot; GetJsonFromPref does not write it.
    /// </summary>
    public static void SaveCurrentPower(int power) {
        PlayerPrefs.SetInt("power", power);
    }

    public static int GetCurrentPower() {
        return PlayerPrefs.GetInt("power", 0);
    }

    /// <summary>
    /// Replaces the cached JSON that GetTroopPowerJson returns, without raising the version.
    /// </summary>
    public static void SaveTroopPowerJson(string troopPowerJson) {
        PlayerPrefs.SetString("trooppower", troopPowerJson);
    }

    /// <summary>
    /// Only a stored 1 counts as bought; a key never written reads as 0, so false.
    /// </summary>
    public static bool IsBought(string itemAvatarName) {
        return PlayerPrefs.GetInt(itemAvatarName, 0) == 1 ? true : false;
    }

    public static void BuyItem(string itemAvatarName) {
        IncreseCurrentVersion();
        
        PlayerPrefs.SetInt(itemAvatarName, 1);
    }

    public static void SetFetchOBB(bool value) {
        PlayerPrefs.SetInt("fectObb", value ? 1 : 0);
    }

    public static bool GetFetchOBB() {
        return PlayerPrefs.GetInt("fectObb", 0) == 1 ? true : false;
    }

    #region paser Prefs -> obj

    /// <summary>
    /// Reads the snapshot saved under "gameinfo", which GetJsonFromPref uses as the base of each
    /// upload.
    /// </summary>
    public static GameSharePrefData GetSaveGameStateObj() {
        string data = GetGameStateInfo();
        GameSharePrefData gameStateObj = JsonReader.Deserialize<GameSharePrefData>(data);
        return gameStateObj;
    }

    /// <summary>
    /// Goes through SaveGameStateInfo, so storing a snapshot also raises the version.
    /// </summary>
    public static void SaveSaveGameStateObj(GameSharePrefData gameState) {
        string jsonData = JsonWriter.Serialize(gameState);
        SaveGameStateInfo(jsonData);
    }
    #endregion

    #region special save game to pref

    /// <summary>
    /// Only sends while online. The queue is keyed by "0", "1", and so on; once sent, it is saved
    /// empty, so each message is sent once.
    /// </summary>
    public static void SendAllQueueMKessage() {
        if (ConnectionManager.Instance.isOnline) {
            QueueMessage queue = GetQueueFromPreference();
            if (queue != null) {
                // Reads entries by the keys "0" up to Count - 1, the keys SaveRequest assigns.
                for (int i = 0; i < queue.queueList.Count; i++) {
                    string jsonMsg = queue.queueList[i.ToString()];
                    MessageOutExt msg = MessageOutExt.Parse(jsonMsg);
                    // An entry that does not parse is skipped, yet the clear below drops it as
                    // well.
                    if (msg != null) {
                        ConnectionManager.Instance.Send(msg);
                    }
                }
                queue.queueList.Clear();
                SaveQueueToPreference(queue);
            }
        }
    }

    /// <summary>
    /// The new key is the current count: with entries "0" and "1" stored, the next is "2". Since
    /// sending clears the queue, numbering restarts at "0". The version is not raised.
    /// </summary>
    public static void SaveRequest(string json) {
        QueueMessage queue = GetQueueFromPreference();
        if (queue != null) {
            int queueNumber = queue.queueList.Count;
            queue.queueList.Add(queueNumber.ToString(), json);
            SaveQueueToPreference(queue);
        }

    }

    public static QueueMessage GetQueueFromPreference() {
        string json = PlayerPrefs.GetString("queue", string.Empty);
        // A missing, empty or literal "null" pref gives a new empty queue instead of
        // deserializing.
        if (json == null || json == string.Empty || json == "null") {
            return new QueueMessage();
        }

        return JsonReader.Deserialize<QueueMessage>(json);
    }

    public static void SaveQueueToPreference(QueueMessage queue) {
        string json = JsonWriter.Serialize(queue);
        PlayerPrefs.SetString("queue", json);
    }

    public static bool IsFirstLogin() {
        // The default of 1 makes this true until SaveSecondLogin writes 0.
        return PlayerPrefs.GetInt("firtlogin", 1) == 1 ? true : false;
    }

    public static void SaveSecondLogin() {
		IncreseCurrentVersion();
        PlayerPrefs.SetInt("firtlogin", 0);
    }

    public static void SaveGameStateInfo(string infoJson) {
		IncreseCurrentVersion();

        PlayerPrefs.SetString("gameinfo", infoJson);
    }

    public static string GetGameStateInfo() {
        return PlayerPrefs.GetString("gameinfo", string.Empty);
    }

    /// <summary>
    /// Writes the number as given, with no further bump; the import uses this to adopt the server's
    /// version.
    /// </summary>
    public static void SaveCurrentVerion(int version) {
        PlayerPrefs.SetInt("version", version);
    }

    public static int GetCurrentVersion() {
        return PlayerPrefs.GetInt("version", 0);
    }

    /// <summary>
    /// No version bump while server state is being applied, so that import does not raise the
    /// version above the server's. Each bump uploads the state once the frame's changes are stored.
    /// </summary>
    public static void IncreseCurrentVersion() {
        if (GameContext.Instance.IsAsynGameState) {
            return;
        }
        SaveCurrentVerion(GetCurrentVersion() + 1);
        // Keeps one pending send per batch: SaveLevelStar bumps, then AddTotalStar bumps again,
        // raising the version by 2 but scheduling SendGameState once.
        if (!GameContext.Instance.IsInvoking("SendGameState")) {
            GameContext.Instance.Invoke("SendGameState", 0);
        }
    }

    public static bool IsReplay() {
        return PlayerPrefs.GetInt("replay", 0) == 1 ? true : false;
    }

    public static void SaveReplayState(bool isReplay) {
		IncreseCurrentVersion();
        PlayerPrefs.SetInt("replay", isReplay ? 1 : 0);
    }

    /// <summary>
    /// Only writes a pref; the GameContext flag that suppresses version bumps is set elsewhere.
    /// </summary>
    public static void SaveIsAsynGameState(bool isAsysFromServer) {
        PlayerPrefs.SetInt("isAsysFromServer", isAsysFromServer ? 1 : 0);
    }

    /// <summary>
    /// The stored total changes by more, so a negative argument lowers it.
    /// </summary>
    public static void AddTotalStar(int more) {
		IncreseCurrentVersion();

        int orgTotalStar = PlayerPrefs.GetInt("totalStar", 0) + more;
        PlayerPrefs.SetInt("totalStar", orgTotalStar);
    }

    public static bool ShowUpdateTutorial() {
        return PlayerPrefs.GetInt("updateTuto", 0) == 1 ? true : false;
    }

    public static void SetUpdateTutorial(bool isShow) {
        PlayerPrefs.SetInt("updateTuto", isShow ? 1 : 0);
    }

    public static void SetPassTutorial(bool isShow) {
        PlayerPrefs.SetInt("tutopass", isShow ? 1 : 0);
    }

    public static bool IsPassTutorial() {
        return PlayerPrefs.GetInt("tutopass", 0) == 1 ? true : false;
    }

    public static int GetTotalStar() {
        return PlayerPrefs.GetInt("totalStar", 0);
    }

    public static void SaveMapState(int state, bool isInit) {
        // Unlike most setters here, this does not raise the version.
        PlayerPrefs.SetInt("mapstate", state);
    }

    public static int GetMapState() {
        // A map state never saved reads as MapState.SHOW_ONLY.
        return PlayerPrefs.GetInt("mapstate", MapState.SHOW_ONLY);
    }

    public static int GetTroopUpgradeLevel(string troopName) {
        // A troop never upgraded reads as level 1.
        return PlayerPrefs.GetInt("upgradeTroop" + troopName, 1);
    }

    public static void SetTroopUpgradeLevel(string troopName, int upgradeLevel) {
		IncreseCurrentVersion();
        PlayerPrefs.SetInt("upgradeTroop" + troopName, upgradeLevel);
    }

    public static void SaveMagicTimeLeft(IMagicType type, int dayLeft) {
        // The version only rises when the stored day count actually changes, so rewriting the same
        // value triggers no upload.
        if (dayLeft != GetMagicTimeLeft(type)) {
            IncreseCurrentVersion();
        }

        PlayerPrefs.SetInt("magic" + type.ToString(), dayLeft);
    }

    public static int GetMagicTimeLeft(IMagicType type) {
        return PlayerPrefs.GetInt("magic" + type.ToString(), 0);
    }

    public static void SaveLevelStar(int level, int numStars) {
        // A level never scored reads as 0 stars here.
        int hasStar = PlayerPrefs.GetInt("starLevel" + level);
        // Stars only ever rise: stored 1 and new 3 writes 3 and adds 2 to the total; stored 3 and
        // new 2 changes nothing.
        if (hasStar < numStars) {
            IncreseCurrentVersion();

            PlayerPrefs.SetInt("starLevel" + level, numStars);
            AddTotalStar(numStars - hasStar);
        }
    }

    public static int GetLevelStar(int level) {
        return PlayerPrefs.GetInt("starLevel" + level, 0);
    }

    public static int GetOldLevelStar() {
        return PlayerPrefs.GetInt("oldLevelStar", 0);
    }

    public static void SaveOldLevelStar(int level) {
		IncreseCurrentVersion();
        // One shared slot holds the star count of whichever level was passed last, not one value
        // per level.
        PlayerPrefs.SetInt("oldLevelStar", GetLevelStar(level));
    }

    public static void SaveCurrentLevel(int level) {
		IncreseCurrentVersion();
        PlayerPrefs.SetInt("currentLevel", level);
    }

    public static int GetCurrentLevel() {
        // Levels start at 1 when nothing is stored.
        return PlayerPrefs.GetInt("currentLevel", 1);
    }

    public static void SaveMaxCurrentLevel(int level) {
		IncreseCurrentVersion();
        PlayerPrefs.SetInt("maxcurrentLevel", level);
    }

    public static int GetMaxCurrentLevel() {
        return PlayerPrefs.GetInt("maxcurrentLevel", 1);
    }

    public static void SaveCurrentCoins(int coins) {
		IncreseCurrentVersion();
        PlayerPrefs.SetInt("currentCoins", coins);
    }

    public static int GetCurrentCoins() {
        // These getters pass no default, so a missing key reads as 0.
        return PlayerPrefs.GetInt("currentCoins");
    }

    public static void SaveCurrentGem(int gems) {
        IncreseCurrentVersion();
        PlayerPrefs.SetInt("currentGems", gems);
    }

    public static int GetCurrentGems() {
        return PlayerPrefs.GetInt("currentGems");
    }

    public static void SaveCurrentStars(int stars) {
        IncreseCurrentVersion();
        PlayerPrefs.SetInt("currentStars", stars);
    }

    public static int GetCurrentStars() {
        return PlayerPrefs.GetInt("currentStars");
    }

    public static void SaveCurrentFire(int fires) {
        IncreseCurrentVersion();
        PlayerPrefs.SetInt("currentFires", fires);
    }

    public static int GetCurrentFires() {
        return PlayerPrefs.GetInt("currentFires");
    }

    public static void SaveCurrentIce(int ice) {
        IncreseCurrentVersion();
        PlayerPrefs.SetInt("currentIce", ice);
    }

    public static int GetCurrentIce() {
        return PlayerPrefs.GetInt("currentIce");
    }

    public static void SaveCurrentSacred(int sacred) {
        IncreseCurrentVersion();
        PlayerPrefs.SetInt("currentSacred", sacred);
    }

    public static int GetCurrentSacred() {
        return PlayerPrefs.GetInt("currentSacred");
    }

    public static void SaveCurrentUserId(int userId) {
        IncreseCurrentVersion();
        PlayerPrefs.SetInt("currentUserId", userId);
    }

    public static int GetCurrentUserId() {
        return PlayerPrefs.GetInt("currentUserId");
    }

    public static bool IsFirstRun() {
        // The first call both reports true and sets the flag, so only that single call ever
        // returns true; IsFirstLoadData below works the same way under its own key.
        bool result = PlayerPrefs.GetInt("firstRun", 0) == 0 ? true : false;
        if (result) {
            PlayerPrefs.SetInt("firstRun", 1);
        }
        return result;
    }

    public static bool IsFirstLoadData() {
        bool result = PlayerPrefs.GetInt("firstLoad", 0) == 0 ? true : false;
        if (result) {
            PlayerPrefs.SetInt("firstLoad", 1);
        }

        return result;
    }

    public static void ParseFromJsonAndSaveToPref(string jsonString) {
        GameSharePrefData prefData = JsonReader.Deserialize<GameSharePrefData>(jsonString);
        // A server version equal to or below the local one leaves the local values as they are.
        // With IsAsynGameState on, the setters below raise no version and schedule no send, so the
        // version ends up exactly prefData.version.
        if (prefData != null && prefData.version > GetCurrentVersion()) {
            GameContext.Instance.IsAsynGameState = true;

            SaveCurrentLevel(prefData.currentLevel);
            SaveMaxCurrentLevel(prefData.currentMaxLevel);
            SaveCurrentCoins(prefData.currentCoins);
            SaveCurrentGem(prefData.currentGems);
            SaveCurrentFire(prefData.currentFires);
            SaveCurrentIce(prefData.currentIces);
            SaveCurrentSacred(prefData.currentSacred);
            SaveCurrentUserId(prefData.currentUserId);
            // Written straight to the keys so the server's values are copied as they are;
            // SaveSecondLogin and SaveReplayState could only write fixed values.
            PlayerPrefs.SetInt("firtlogin", prefData.firstLogin);
            PlayerPrefs.SetInt("replay", prefData.replay);

            SaveMapState(prefData.mapState, false);
            SaveCurrentStars(prefData.currentStar);
            // The server's totalStar is not copied; the local total changes only by the rises
            // SaveLevelStar applies in the loop below.
            SaveCurrentVerion(prefData.version);

            if (prefData.troopPower == null) {
                // With no troop power from the server, the local cache is kept, or seeded from the
                // text file when empty.
                GetTroopPowerJson();
            }
            else {
                SaveTroopPowerJson(prefData.troopPower);
            }

            // SaveLevelStar never lowers a level's stars, so local values higher than the server's
            // are kept, and it adds each rise to the total.
            for (int i = 1; i <= prefData.currentMaxLevel; i++) {
                int numStar = 0;
                prefData.levelStar.TryGetValue("starLevel" + i, out numStar);
                SaveLevelStar(i, numStar);
                int oldNumStar = 0;
                prefData.oldLevelStar.TryGetValue("oldLevelStar" + i, out oldNumStar);
                // Each pass overwrites the one "oldLevelStar" slot, so after the loop it holds the
                // server's value for currentMaxLevel, or 0 when that key is absent; with
                // currentMaxLevel 3 it ends as the "oldLevelStar3" entry.
                PlayerPrefs.SetInt("oldLevelStar", oldNumStar);
            }

            // Troops missing from the server data keep their local level (1 when never upgraded).
            for (int i = 1; i <= GameSharePref.troopName.Length; i++) {
                int upgradeLevel = 0;
                if (prefData.updatedTroops.TryGetValue("upgradeTroop" + GameSharePref.troopName[i - 1], out upgradeLevel)) {
                    SetTroopUpgradeLevel(GameSharePref.troopName[i - 1], upgradeLevel);
                }
            }

            if (prefData.upgradeItems == null) {
                prefData.upgradeItems = new Dictionary<string, int>();
            }

            // Every listed item is rewritten: bought when the server has 1, otherwise reset to 0,
            // so an item missing from the server data becomes unbought locally.
            for (int i = 0; i < upgradeAvatarNames.Length; i++) {
                int bought = 0;
                if (prefData.upgradeItems.TryGetValue(upgradeAvatarNames[i], out bought) && bought == 1) {
                    BuyItem(upgradeAvatarNames[i]);
                }
                else {
                    PlayerPrefs.SetInt(upgradeAvatarNames[i], 0);
                }
            }

            // Turning the flag off again lets later setters raise the version and upload.
            GameContext.Instance.IsAsynGameState = false;
        }
        // The server's state is the frame of the next upload (GetJsonFromPref); saving it bumps
        // the version, so the merged state goes back up.
        SaveSaveGameStateObj(prefData);
    }

    /// <summary>
    /// Returns an empty string when no snapshot deserializes; otherwise every synced field is
    /// refreshed from the prefs before serializing.
    /// </summary>
    public static string GetJsonFromPref() {
        GameSharePrefData gamePref = GetSaveGameStateObj();
        if (gamePref == null) {
            return string.Empty;
        }

        gamePref.currentLevel = GetCurrentLevel();
        gamePref.currentMaxLevel = GetMaxCurrentLevel();
        gamePref.currentCoins = GetCurrentCoins();
        gamePref.currentGems = GetCurrentGems();
        gamePref.currentFires = GetCurrentFires();
        gamePref.currentIces = GetCurrentIce();
        gamePref.currentSacred = GetCurrentSacred();
        gamePref.currentUserId = GetCurrentUserId();
        gamePref.firstLogin = PlayerPrefs.GetInt("firtlogin", 1);
        gamePref.replay = PlayerPrefs.GetInt("replay", 0);
        gamePref.totalStar = GetTotalStar();
        gamePref.mapState = GetMapState();
        gamePref.currentStar = GetCurrentStars();
        // The local version goes up with the data so the server can compare it against its own.
        gamePref.version = GetCurrentVersion();
        gamePref.troopPower = GetTroopPowerJson();

        gamePref.levelStar.Clear();
        for (int i = 1; i <= gamePref.currentMaxLevel; i++) {
            gamePref.levelStar.Add("starLevel" + i, GetLevelStar(i));
        }

        gamePref.oldLevelStar.Clear();
        for (int i = 1; i <= gamePref.currentMaxLevel; i++) {
            // All levels get the same value, since only one oldLevelStar slot exists: with
            // currentMaxLevel 2 and slot value 3 the map is {"oldLevelStar1":3,
            // "oldLevelStar2":3}.
            gamePref.oldLevelStar.Add("oldLevelStar" + i, GetOldLevelStar());
        }

        gamePref.updatedTroops.Clear();
        for (int i = 1; i <= GameSharePref.troopName.Length; i++) {
            gamePref.updatedTroops.Add("upgradeTroop" + GameSharePref.troopName[i - 1], GetTroopUpgradeLevel(GameSharePref.troopName[i - 1]));
        }

        if (gamePref.upgradeItems == null) {
            gamePref.upgradeItems = new Dictionary<string, int>();
        }

        gamePref.upgradeItems.Clear();
        for (int i = 0; i < upgradeAvatarNames.Length; i++) {
            // Every item is listed with 1 or 0, so an import can both grant and reset bought
            // flags.
            gamePref.upgradeItems.Add(upgradeAvatarNames[i], IsBought(upgradeAvatarNames[i]) ? 1 : 0);
        }

        return JsonWriter.Serialize(gamePref);
    }
    #endregion
}

/**
 * doi tuong nay su dung truoc khi save object json de save pref
 */
public class GameSharePrefData {
    /// <summary>
    /// Keys are "upgradeTroop" plus a troop name; values are upgrade levels.
    /// </summary>
    public Dictionary<string, int> updatedTroops;


    public Dictionary<string, int> magicTimeLeft;

    /// <summary>
    /// Keys are "starLevel" plus a level number from 1 to currentMaxLevel; values are star counts.
    /// </summary>
    public Dictionary<string, int> levelStar;

    public Dictionary<string, int> oldLevelStar;

    /// <summary>
    /// Keys are the upgrade item names; 1 means bought, 0 not bought.
    /// </summary>
    public Dictionary<string, int> upgradeItems;

    public int currentLevel;
    public int currentMaxLevel;
    public int currentCoins;
    public int currentGems;
    public int currentFires;
    public int currentIces;
    public int currentSacred;
    public int currentUserId;

    public int firstLogin;

    public int replay;

    public int totalStar;

    public int mapState;

    public int currentStar;

    public string troopPower;

    /// <summary>
    /// Import only happens when this is strictly greater than the local version.
    /// </summary>
    public int version;
}
