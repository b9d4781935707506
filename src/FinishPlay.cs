/// <summary>
/// Holds one set of match-result values: state id, win and opponent-quit flags stored as ints,
/// battle coins and exp with their earlier values, map id and win reward, and for each side the id,
/// name, level, coins and fbId. It is the parameter type of ClientConnection.FinishGame, and the
/// constructor copies every argument into its same-named field.
/// </summary>
public class FinishPlay {
    public int stateId;
    public int isWin;
    public int isOppQuit;
    public int battleCoins;
    public int battleExp;
    public int oldCoins;
    public int oldExp;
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

    public FinishPlay(int stateId, int isWin, int isOppQuit, int battleCoins, int battleExp, int oldCoins, int oldExp, int mapId, int winCoins, int myId, string myName, int myLevel, int myCoins, string myFbId, int oppId, string oppName, int oppLevel, int oppCoins, string oppFbId) {
        this.stateId = stateId;
        this.isWin = isWin;
        this.isOppQuit = isOppQuit;
        this.battleCoins = battleCoins;
        this.battleExp = battleExp;
        this.oldCoins = oldCoins;
        this.oldExp = oldExp;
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
