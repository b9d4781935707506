using UnityEngine;

/// <summary>
/// Connection helper that outlives scene loads.
/// </summary>
public class ClientConnection : MonoBehaviour {
    /// <summary>
    /// Wire values for mine type. The send methods map MineType.Gold to 0 and any other type to 1.
    /// </summary>
    public const int MINE_TYPE_GOLD = 0;
    public const int MINE_TYPE_FOOD = 1;
    private static ClientConnection instance;
    /// <summary>
    /// With no cached instance, it creates a new object with the component and then searches for it
    /// again. If another copy already exists, FindObjectOfType may return that copy instead.
    /// </summary>
    public static ClientConnection GetInstance
    {
        get
        {
            if (instance==null)
            {
                GameObject go=new GameObject("[ClientConnection]");
                go.AddComponent<ClientConnection>();
                instance=GameObject.FindObjectOfType<ClientConnection>();
            }
            return instance;
        }
    }

    void Awake() {
        DontDestroyOnLoad(gameObject);
    }

    void Start() {
    }

    /**
     * Vị trí trạng thái trước sử dụng kết nối GameServer, dùng cho reconnect
     */
    public int stateId { get; set; }

    /**
     * Trạng thái tiếp theo sử dụng kết nối GameServer, dùng cho reconnect.
     */
    public int sequence { get; set; }

    /**
     * Trạng thái chơi online (đã tìm thấy đối thủ và chưa hoàn thành trận đánh)
     */
    public bool IsPlayOnline { get; set; }

    /**
     * Đăng nhập sever
     * Class: JoinOnline.cs
     * data.gems: Kim cương
     * data.coins: Vàng
     * data.level: Level
     * data.currentExp: Exp hiện tại
     * data.nextLevelExp: Exp level tiếp theo
     * data.previousLevelExp: Exp Level trước
     */
    public void JoinOnline(JoinOnline data)
    {
        // Marks the player online before updating the panel, so the guarded send methods work from
        // here on.
        IsPlayOnline = true;
        PanelUserInfo.GetInstance.UpdateInfoUser(data);
    }

    /**
     * Đối thủ cho vào phòng chơi.
     * Class MatchOpponent.cs
     * data.mapId: Id màn chơi
     * data.winCoins: Vàng thắng nhiêm vụ
     * data.myId: Id người chơi
     * data.myName: Tên người chơi
     * data.myLevel: Level người chơi
     * data.myCoins: Số Vàng hiện có
     * data.oppId: Id đối thủ
     * data.oppName: Tên đối thủ
     * data.oppLevel: Level đối thủ
     * data.oppCoins: Số Vàng đối thủ có thể thắng
     */

    public void MatchOpponent(MatchOpponent data) {
    }

    /**
     * Bắt đầu trân đấu, dữ liệu của đối thủ lấy từ data (json)
     * Class: StartPlay.cs
     * data.oppJson: JSON lưu trữ thông tin troops, mines của đối thủ
     */

    public void StartPlay(StartPlay data) {
    }

    /**
     * Đối phương thoát game
     */

    public void OpponentExitMap() {
    }

    /**
     * Kết thúc trận đấu
     * Class: FinishPlay.cs
     */

    public void FinishGame(FinishPlay data) {
    }

    public void DragTroop(string name, int row, int col) {
        // The incoming troop is spawned under its name plus _enm, for example archer becomes
        // archer_enm.
        Spawner.GetInstance.SCSpawnEnemy(name + "_enm", row, col);
    }

    /**
     * Đặt mine vào ô (Người chơi hiện tại hoặc đối thủ)
     */

    public void BuildMine(int mineType, int row, int col) {
        GameManager.GetInstance.SCSpawnMineEnemy(mineType, row, col);
    }

    /**
     * Xóa mine (Người chơi hiện tại hoặc đối thủ)
     */

    public void DestroyMine() {
    }

    /// <summary>
    /// Stamina and battle data are stored before BattleManager initialises.
    /// </summary>
    public void JoinArena(int stamina, string data, int gems, int coins) {
        Debug.Log("JoinArena() ----- Init()");
        BattleUtils.currentStamina = stamina;
        BattleUtils.GetInstance.SaveBattle(data);
        BattleManager.GetInstance.Init();
    }

    public void StartFight(string battleJson) {
    }

    public void SendJoinOnline( int gems, int coins)
    {
    }

    public void SendJoinMap(int mapId) {
        int gems = HomeOnlineManager.GetInstance.gems;
        int coins = HomeOnlineManager.GetInstance.coins;
    }

    /**
	 * Yêu cầu bắt đầu trận đấu.
	 */
    public void SendStartPlayGame() {
        int gems = HomeOnlineManager.GetInstance.gems;
        int coins = HomeOnlineManager.GetInstance.coins;
        
        RenbeDor.ConnectionManager.Instance.Send(new CSEStartPlayReq(gems, coins));
    }

    public void SendDragTroop(string name, int row, int col) {
		// The guarded send methods return at once unless JoinOnline has set IsPlayOnline and
		// ExitOnline has not cleared it.
		if(!IsPlayOnline)
		{
			return;
		}
    }

    public void SendUpgradeAge(int age) {
		if(!IsPlayOnline)
		{
			return;
		}
    }

    /**
     * Gửi đặt mine
     * mineType: MINE_TYPE_GOLD, MINE_TYPE_FOOD
     * row: vị trí hàng đối với người chơi hiện tại
     * col: vị trí cột đối với người chơi hiện tại
     */
    public void SendBuildMine(MineType mineType, int row, int col) {
		
		if(!IsPlayOnline)
		{
			return;
		}

        int type = mineType == MineType.Gold ? MINE_TYPE_GOLD : MINE_TYPE_FOOD;
    }

    public void SendDestroyMine(MineType mineType, int row, int col) {
		if(!IsPlayOnline)
		{
			return;
		}

        int type = mineType == MineType.Gold ? MINE_TYPE_GOLD : MINE_TYPE_FOOD;
    }

    public void SendWin() {
    }

    public void LoginBattle() {
        int gems = GameSharePref.GetCurrentGems();
        int coins = GameSharePref.GetCurrentCoins();
        // The last request argument is 1 until the battle tutorial is passed, then 0.
        if(!TutorialGameManager.GetPassTutorial(TutorialGameManager.TUTORIAL_BATTLE)){
            RenbeDor.ConnectionManager.Instance.Send(new CSEJoinArenaReq(gems, coins, 1));
        }else{
            RenbeDor.ConnectionManager.Instance.Send(new CSEJoinArenaReq(gems, coins, 0));
        }
        
        
    }

    public void SaveBattle() {
        // Skips an empty json and the literal string null.
        if (!string.IsNullOrEmpty(BattleUtils.GetInstance.GetBattleJson()) && BattleUtils.GetInstance.GetBattleJson() != "null") {
            RenbeDor.ConnectionManager.Instance.Send(new CSESaveBattleJsonReq(BattleUtils.GetInstance.GetBattleJson()));
        }
    }

    public void FindMatch() {
        RenbeDor.ConnectionManager.Instance.Send(new CSEFindMatchReq());
    }

    public void RequestRank() {
        RenbeDor.ConnectionManager.Instance.Send(new CSERankReq());
    }

    public void Attack(int oppUserId) {
        // Sends the stamina that OnClickAttack has already reduced.
        RenbeDor.ConnectionManager.Instance.Send(new CSEStartFightReq(oppUserId, BattleUtils.currentStamina));
        
    }

    public void SendBuyElement(BattlePos pos, int openedElement, int cost) {
        RenbeDor.ConnectionManager.Instance.Send(new CSEUnlockElementReq(pos.row,  pos.col, pos.age, openedElement,  cost));
    }
    public void SendBuyTroop(string troopName, int lastCount, int cost) {
        RenbeDor.ConnectionManager.Instance.Send(new CSEBuyTroopReq(troopName, lastCount, cost));
    }

    public void SendBuyHpBase(int current, int added,  int level, int cost)
    {
        RenbeDor.ConnectionManager.Instance.Send(new CSEBuyCastleHPReq(current, added, level, cost));
    }

    /// <summary>
    /// -1 marks stateId and sequence as holding no reconnect position.
    /// </summary>
    public void ExitOnline(){
        IsPlayOnline = false;
        stateId = -1;
        sequence = -1;
    }
}
