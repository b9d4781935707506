/*
 * Shows the stock count of one magic type and, when canBuy is set, sells that magic for gems with
 * a cooldown measured in days. IsBuyable compares the last purchase date kept in PlayerPrefs with
 * today, saves the days left through GameSharePref and fills remainDay, which Start uses to choose
 * between the price button and the days-left view. A click opens a confirmation popup; agreeing
 * either opens the shop when gems fall short or charges the cost, stores today's date and reports
 * the spend.
 */
using UnityEngine;
using System;

public class MagicItem : PriraDor.GridItem
{
	public IMagicType type;
	public int maxDay;
	public UIButton buyButton;
	public UILabel buttonText;
	public UILabel dayLeft;
	public UILabel magicCount;
	public UISprite book;
	public bool canBuy;
	public int cost;

	public GameObject boughtIcon;
	public UILabel desc;
	/// <summary>
	/// Set while flagAnimation plays, so a second confirmation during the animation does nothing;
	/// OnBuy clears it when the animation finishes.
	/// </summary>
	private bool isAnimateFlage = false;
	public UIAnimation flagAnimation;

	private bool buyable;
	private UIButton item;
	/// <summary>
	/// Only valid after IsBuyable has returned false.
	/// </summary>
	private int remainDay;

	public override void Awake()
	{
		base.Awake ();
		// Items that cannot be bought need neither the button reference nor the listener, so all
		// purchase setup is skipped.
		if (!canBuy) return;
		item = GetComponent <UIButton>();
	}

	public override void OnEnable ()
	{
		base.OnEnable ();
		if (!canBuy) return;
		PriraDor.UIUtils.RegisterButtonListener(buyButton, new EventDelegate.Callback(OnBuyClick));
	}

	void Start ()
	{
		if (type == IMagicType.POWER_FIRE)
		{
			magicCount.text = "X" + GameSharePref.GetCurrentFires();
		} else if (type == IMagicType.POWER_ICE)
		{
			magicCount.text = "X" + GameSharePref.GetCurrentIce();
		} else if (type == IMagicType.SACRED)
		{
			magicCount.text = "X" + GameSharePref.GetCurrentSacred();
		}
		if (!canBuy) return;
		if (IsBuyable())
		{
			buyable = true;
			buttonText.text = cost.ToString();
		} else
		{
			dayLeft.text = remainDay.ToString() + " day left";
			buyable = false;
		}
		item.SetState(buyable ? UIButtonColor.State.Pressed : UIButtonColor.State.Normal, true);
		buyButton.gameObject.SetActive(buyable);
		dayLeft.gameObject.SetActive(!buyable);
		book.gameObject.SetActive(!buyable);
		boughtIcon.SetActive(!buyable);
	}

	public override void OnDisable()
	{
		base.OnDisable ();
		if (!canBuy) return;
		PriraDor.UIUtils.UnRegisterButtonListener(buyButton, new EventDelegate.Callback(OnBuyClick));
	}

	void OnBuyClick()
	{
		if (!canBuy) return;
		// IsBuyable is checked again because the cooldown state read in Start may be out of date.
		if (buyable && IsBuyable())
		{
			string content = Language.CONFIRM_BUY_GEM.Replace ("%d", cost.ToString ());
			content = content.Replace("%f", maxDay.ToString());
			PriraDor.PopupSystem.Instance.ShowPopup (Language.CONFIRM_TITLE, content, new EventDelegate.Callback (OnAggreeBuyClick), null);

		}
	}

	void OnAggreeBuyClick()
	{
		if (isAnimateFlage)
			return;
		int gem = GameSharePref.GetCurrentGems ();
		if (gem < cost)
		{
			ShopManager.Instance.Show();
			HintSystem.Instance.ShowHint (Language.NOT_ENOUGHT_COINS, Vector3.zero, 1);
		} else
		{
			flagAnimation.Play (OnBuy, true);
			isAnimateFlage = true;
			// The date is stored per type under keys prefixed ly, lm and ld, the same keys
			// IsBuyable reads.
			PlayerPrefs.SetInt ("ly" + type.ToString (), DateTime.Now.Year);
			PlayerPrefs.SetInt ("lm" + type.ToString (), DateTime.Now.Month);
			PlayerPrefs.SetInt ("ld" + type.ToString (), DateTime.Now.Day);
			GameSharePref.SaveCurrentGem (GameSharePref.GetCurrentGems () - cost);
			buyButton.gameObject.SetActive (false);
			dayLeft.text = maxDay.ToString() + " day left";
			dayLeft.gameObject.SetActive (true);
			GameSharePref.SaveMagicTimeLeft (type, maxDay);
			// When online, the spend is sent as a request tagged "mg_" plus the type; otherwise it
			// is written with CSEUseGemCoinsReq.SaveJson.
			if (RenbeDor.ConnectionManager.Instance.isOnline)
			{
				RenbeDor.ConnectionManager.Instance.Send(new CSEUseGemCoinsReq(cost, 0, "mg_" + type.ToString()));
			} else
			{
				CSEUseGemCoinsReq.SaveJson(cost, 0, "Buy Magic type %d".Replace("%d", type.ToString()));
			}
		}
	}

	void OnBuy()
	{
		PriraDor.SoundManager.Instance.playSfx("power_upgrade");
		isAnimateFlage = false;
		book.gameObject.SetActive (true);
		boughtIcon.SetActive (true);
	}

	public void OnAggreeGoShop()
	{
		ShopManager.Instance.Show();
	}
	
	private bool IsBuyable()
	{
		DateTime now = DateTime.Now;
		int yearLastBuy = PlayerPrefs.GetInt ("ly" + type.ToString (), 0);
		int monthLastBuy = PlayerPrefs.GetInt ("lm" + type.ToString (), 0);
		int dayLastBuy = PlayerPrefs.GetInt ("ld" + type.ToString (), 0);
		// Treats a year as 360 days and a month as 30. For example, same year, one month later and
		// five days earlier gives 30 - 5 = 25 days. A type never bought reads year 0, which gives
		// a very large count and so counts as buyable.
		int day = 360 * (now.Year - yearLastBuy) + 30 * (now.Month - monthLastBuy) + (now.Day - dayLastBuy);
		// Once the cooldown has passed, the stored time left is reset to 0.
		if (day >= maxDay)
		{
			GameSharePref.SaveMagicTimeLeft(type, 0);
			return true;
		}
		
		remainDay = maxDay - day;
		GameSharePref.SaveMagicTimeLeft (type, remainDay);
		return false;
		
	}
}
