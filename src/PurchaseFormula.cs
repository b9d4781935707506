/*
 * Static price formulas, each rounded up to a whole number.
 */
using UnityEngine;

public class PurchaseFormula
{
    public PurchaseFormula() { }

    public static int MoneyReceiveEndGame(float remainingTime)
    {
        // For example, 45 seconds left gives 20 + 4.5 = 24.5, which rounds up to 25.
        return (int)Mathf.Ceil((20 + remainingTime / 10));
    }

    public static int BuyWithGem(Cost cost)
    {
        return (int)Mathf.Ceil((cost.gold + cost.food + cost.food) / 100f);
    }

    public static int BuyWithGemTimerWait(float time)
    {
        // For example, 25 seconds gives 2.5, which rounds up to 3.
        return (int)Mathf.Ceil(time / 10);
    }
}
