/*
 * Defines server-to-client messages. Each constructor reads its fields from the payload in a fixed
 * order with readInt and readUTF, and execute hands those values to shared game state or
 * singletons. The read order must match the order in which the server wrote the fields, because a
 * change in one read shifts every field after it. SCERevengeFightRsp creates a new enemy record.
 * SCEStartFightRsp writes into the existing one.
 */
using System.Net.Sockets;
using UnityEngine;

public class SCERevengeFightRsp : MessageInExt
{
    private int oppUserId;
    private string oppName;
    private string oppFbId;
    private string oppTroopJson;
    private string oppBattleJson;

    private int mapType;
    private int mapWidth;
    private int winCoins;

    /// <summary>
    /// Layout: one int, four strings, then three ints.
    /// </summary>
    public SCERevengeFightRsp(byte[] data) : base(data) 
    {
        oppUserId = readInt();
        oppName = readUTF();
        oppFbId = readUTF();

        oppTroopJson = readUTF();
        oppBattleJson = readUTF();
        mapType = readInt();
        mapWidth = readInt();
        winCoins = readInt();
    }

    public override void execute()
    {
        // A new record replaces any enemy info left from an earlier fight.
        BattleUtils.enemyInfo = new BattleUserInfo();
        BattleUtils.enemyInfo.userId = oppUserId;
        BattleUtils.enemyInfo.name = oppName;
        BattleUtils.enemyInfo.fbId = oppFbId;
        BattleUtils.enemyInfo.powerJson = oppTroopJson;

        BattleUtils.mapType = mapType;
        BattleUtils.mapWidth = mapWidth;

        // Only the win coins come from the message; the other two arguments are fixed at 0.
        BattleUtils.matchInfo = new MatchInfo(winCoins, 0, 0);
        BattleHistoryFight.IsRevenge = true;
        // The revenge flag and the battle settings are all set before StartRevenge is called with
        // the opponent's battle JSON.
        BattleFight.GetInstance.StartRevenge(oppBattleJson);
    }
}
/////class SCEStartFightRsp                                         

public class SCEStartFightRsp : MessageInExt
{
    private int oppUserId;
    private string oppBattleJson;
    private string powerJson;

    private int mapType;
    private int mapWidth;

    /// <summary>
    /// Layout: one int, two strings, then two ints.
    /// </summary>
    public SCEStartFightRsp(byte[] data) : base(data) 
    {
        oppUserId = readInt();

        oppBattleJson = readUTF();
        powerJson = readUTF();
        mapType = readInt();
        mapWidth = readInt();
    }

    public override void execute()
    {
        BattleUtils.mapType = mapType;
        BattleUtils.mapWidth = mapWidth;
        BattleUtils.battleEnemyJson = oppBattleJson;
        // BattleUtils.enemyInfo must already exist; this message sets only its powerJson and
        // throws if no record was created earlier.
        BattleUtils.enemyInfo.powerJson = powerJson;
        BoardManager.GetInstance.StartFight();
    }
}
/////class SCEStartPlayRsp                                         

public class SCEStartPlayRsp : MessageInExt
{
    private int mapId;
    private int stateId;
    private int winCoins;

    private int myId;
    private string myName;
    private int myLevel;
    private int myCoins;
    private int oppId;
    private string oppName;
    private int oppLevel;
    private int oppCoins;
    private string oppJson;

    /// <summary>
    /// Layout: three ints, then the player's id, name, level and coins, then the same four for the
    /// opponent, then a closing string.
    /// </summary>
    public SCEStartPlayRsp(byte[] data) : base(data) 
    {
        mapId = readInt();
        stateId = readInt();
        winCoins = readInt();
        myId = readInt();
        myName = readUTF();
        myLevel = readInt();
        myCoins = readInt();

        oppId = readInt();
        oppName = readUTF();
        oppLevel = readInt();
        oppCoins = readInt();

        oppJson = readUTF();
    }

    public override void execute()
    {
        ///get enemy info
        StartPlay info = new StartPlay(mapId, stateId, winCoins, myId, myName, myLevel, myCoins,
                oppId, oppName, oppLevel, oppCoins, oppJson);
        // All twelve values go to StartPlay in the same order they were read.
        ClientConnection.GetInstance.StartPlay(info);
    }
}
/////class SCETest                                         

public class SCETest : MessageInExt
{

	/// <summary>
	/// The payload has no fields, so nothing is read.
	/// </summary>
	public SCETest(byte[] data) : base(data) 
	{
	}

	public override void execute()
	{
	}
}
public class SCEUpgradeRsp : MessageInExt
{
    private string title;
    private string message;
    private string url;
    private int needUpgrage;
    /// <summary>
    /// Layout: three strings, then one int.
    /// </summary>
    public SCEUpgradeRsp(byte[] data) : base(data)
    {
        title = readUTF();
        message = readUTF();
        url = readUTF();
        needUpgrage = readInt();
    }

    public override void execute()
    {
        Debug.Log("SCEUpgradeRespone");
        // Only a value of exactly 1 counts as a required upgrade; any other value is passed as
        // false.
        GameContext.Instance.OnUpgradeReport(title, message, needUpgrage==1,url);
    }
}
