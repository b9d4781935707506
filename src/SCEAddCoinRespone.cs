/*
 * Reads coin and gem bonuses with a title and message, then passes them to GameContext.
 */
using RenbeDor;

public class SCEAddCoinRespone : MessageInExt {
	private int additionCoins;
	private int additionGems;
	private string title;
	private string message;

    public SCEAddCoinRespone(byte[] data)
        : base(data) {
        additionCoins = readInt();
        additionGems = readInt();
        title = readUTF();
        message = readUTF();
    }

    public override void execute() {
        // Gems are passed before coins here, the reverse of the read order.
        GameContext.Instance.OnAddCoinRespone(additionGems, additionCoins, title, message);
    }
}
