/// <summary>
/// Carries gems, coins, level and three exp values; PanelUserInfo uses the exp values to place its
/// fill bar between the previous and next level thresholds.
/// </summary>
public class JoinOnline
{
    public int gems;
    public int coins;
    public int level;
    public int currentExp;
    public int nextLevelExp;
    public int previousLevelExp;

    public JoinOnline(int gems, int coins, int level, int currentExp, int nextLevelExp, int previousLevelExp)
    {
        this.gems = gems;
        this.coins = coins;
        this.level = level;
        this.currentExp = currentExp;
        this.nextLevelExp = nextLevelExp;
        this.previousLevelExp = previousLevelExp;
    }
}
