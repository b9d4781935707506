using System.Collections;

/// <summary>
/// One rank table (SCERankRespone): the player's own row and the listed players (PlayerRankItem).
/// </summary>
public class ERankItem {
	public ArrayList playerItems;
	public string description;
	public string myPosition;
	public int myLevel;
	public int myBalance;
	public int myGem;
	public string myName;
}
