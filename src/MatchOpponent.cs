/// <summary>
/// Holds one matchmaking record: the map id, the win reward and, for each side, the id, name,
/// level, coins and fbId, all copied from the constructor in order. It is the parameter type of
/// ClientConnection.MatchOpponent.
/// </summary>
public class MatchOpponent {
    public int mapId;
    public int winCoins;
    public int myId;
    public string myName;
    public int myLevel;
    public int myCoins;
    public string myFbId;
    public int oppId;
    public string oppName;
    public int oppLevel;
    public int oppCoins;
    public string oppFbId;

    public MatchOpponent(int mapId, int winCoins, int myId, string myName, int myLevel, int myCoins, string myFbId, int oppId, string oppName, int oppLevel, int oppCoins, string oppFbId) {
        this.mapId = mapId;
        this.winCoins = winCoins;
        this.myId = myId;
        this.myName = myName;
        this.myLevel = myLevel;
        this.myCoins = myCoins;
        this.myFbId = myFbId;
        this.oppId = oppId;
        this.oppName = oppName;
        this.oppLevel = oppLevel;
        this.oppCoins = oppCoins;
        this.oppFbId = oppFbId;
    }
}
