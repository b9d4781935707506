/*
 * Shop grid entry holding a purchase's gem, gold, price and SKU. On Start it writes each nonzero
 * amount to its label; zero values keep the label's existing text.
 */
using UnityEngine;

using PriraDor;

public class ItemShop : GridItem
{
    public int gem;
    public int gold;
    public float cost;
    public string sku;
    public UILabel coinLable;
    public UILabel gemLable;
    public UILabel usdLable;
    
    void Start()
    {
        if (gold != 0)
            coinLable.text = gold + "";
        if (gem != 0)
            gemLable.text = gem + "";
        if (cost != 0)
            usdLable.text = cost + "$";
    }
}
