using UnityEngine;
using RenbeDor;

/// <summary>
/// Top-up list sent by the server (SCShopListRsp): one line per SMS, card and in-app offer, and
/// a close button.
/// </summary>
public class PanelTopup : PanelBase
{
	public void SetParams(SCShopListRsp scShopListRsp)
	{
		CreateRoot("PanelTopup");

		for (int i = 0; i < scShopListRsp.smsItems.Count; i++)
		{
			SMSItem item = (SMSItem)scShopListRsp.smsItems[i];
			AddLabel("TopupSms" + i, item.description);
		}

		for (int i = 0; i < scShopListRsp.cardItems.Count; i++)
		{
			CardItem item = (CardItem)scShopListRsp.cardItems[i];
			AddLabel("TopupCard" + i, item.name + ": " + item.description);
		}

		for (int i = 0; i < scShopListRsp.inappItems.Count; i++)
		{
			InappItem item = (InappItem)scShopListRsp.inappItems[i];
			AddLabel("TopupInapp" + i, item.description + " - " + item.price);
		}

		AddButton("TopupClose", "Close", DestroySelf);
	}
}
