/*
 * Reads gems, coins, level and three experience figures, and passes them to ClientConnection as a
 * JoinOnline.
 */
using RenbeDor;

public class SCEJoinOnlineRsp : MessageInExt {
	private int gems;
	private int coins;
	private int level;
	private int currentExp;
	private int nextLevelExp;
	private int previousLevelExp;
	
    public SCEJoinOnlineRsp(byte[] data) : base(data) {
		gems = readInt();
		coins = readInt();
		level = readInt();
		currentExp = readInt();
		nextLevelExp = readInt();
		previousLevelExp = readInt();
    }

    public override void execute() {
		// The constructor arguments follow the read order of the six ints.
		JoinOnline jo = new JoinOnline(gems, coins, level, currentExp, nextLevelExp, previousLevelExp);
        ClientConnection.GetInstance.JoinOnline(jo);
    }
}
