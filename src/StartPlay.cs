/// <summary>
/// Holds the values for starting a match: map id, state id, win reward, the player's id, name,
/// level and coins, the same for the opponent, and oppJson. It is the parameter type of
/// ClientConnection.StartPlay.
/// </summary>
public class StartPlay {
    public int mapId;
    public int stateId;
    public int winCoins;
    public int myId;
    public string myName;
    public int myLevel;
    public int myCoins;
    public int oppId;
    public string oppName;
    public int oppLevel;
    public int oppCoins;
    public string oppJson;

    public StartPlay(int mapId, int stateId, int winCoins, int myId, string myName, int myLevel, int myCoins, int oppId, string oppName, int oppLevel, int oppCoins, string oppJson) {
        this.mapId = mapId;
        this.stateId = stateId;
        this.winCoins = winCoins;
        this.myId = myId;
        this.myName = myName;
        this.myLevel = myLevel;
        this.myCoins = myCoins;
        this.oppId = oppId;
        this.oppName = oppName;
        this.oppLevel = oppLevel;
        this.oppCoins = oppCoins;
        this.oppJson = oppJson;
    }
}
