/// <summary>
/// One player row of a rank table (SCERankRespone).
/// </summary>
public class PlayerRankItem {
	public string fbId;
	public string fbName;
	public int level;
	public int balance;
	public int gem;
}
