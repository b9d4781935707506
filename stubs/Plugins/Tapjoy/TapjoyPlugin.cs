// Stand-in for the Tapjoy Unity plug-in (TapjoyPlugin, TapjoyEvent, ITapjoyEvent, TapjoyEventRequest, TapjoyViewType): no offers, no points.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This enum has no members in the stub, unlike the plug-in's, so viewOpened and viewClosed can
/// carry no named view type.
/// </summary>
public enum TapjoyViewType { }

public interface ITapjoyEvent
{
	void SendEventSucceeded(TapjoyEvent tapjoyEvent, bool contentIsAvailable);
	void SendEventFailed(TapjoyEvent tapjoyEvent, string error);
	void ContentDidAppear(TapjoyEvent tapjoyEvent);
	void ContentDidDisappear(TapjoyEvent tapjoyEvent);
	void ContentIsReady(TapjoyEvent tapjoyEvent, int status);
	void DidRequestAction(TapjoyEvent tapjoyEvent, TapjoyEventRequest request);
}

public class TapjoyEventRequest
{
	public string identifier;
	public int quantity;
	public int type;

	public void EventRequestCompleted()
	{
	}
}

/// <summary>An event never has content: Send answers SendEventFailed in the next frame.</summary>
public class TapjoyEvent
{
	readonly string name;
	readonly ITapjoyEvent callback;

	public TapjoyEvent(string eventName, ITapjoyEvent callback)
	{
		name = eventName;
		this.callback = callback;
	}

	public string GetName() { return name; }
	public void EnablePreload(bool preload) { }
	public bool IsContentAvailable() { return false; }
	public bool IsContentReady() { return false; }
	public void Show() { }

	public void Send()
	{
		if (callback != null)
			PluginRunner.Later(() => callback.SendEventFailed(this, "Tapjoy is not available"));
	}
}

/// <summary>
/// Tapjoy is not rebuilt: connecting fails, the balance is 0, and getting, spending and showing
/// offers answer with their failed events in the next frame. Nothing is shown.
/// </summary>
public class TapjoyPlugin : MonoBehaviour
{
	public static event Action connectCallSucceeded;
	public static event Action connectCallFailed;
	public static event Action<int> getTapPointsSucceeded;
	public static event Action getTapPointsFailed;
	public static event Action<int> spendTapPointsSucceeded;
	public static event Action spendTapPointsFailed;
	public static event Action<int> tapPointsEarned;
	public static event Action videoAdStarted;
	public static event Action videoAdFailed;
	public static event Action videoAdCompleted;
	public static event Action<TapjoyViewType> viewOpened;
	public static event Action<TapjoyViewType> viewClosed;
	public static event Action showOffersFailed;

	public static void RequestTapjoyConnect(string appID, string secretKey, Dictionary<string, object> flags)
	{
		PluginRunner.Later(() => { if (connectCallFailed != null) connectCallFailed(); });
	}

	public static void GetTapPoints()
	{
		PluginRunner.Later(() => { if (getTapPointsFailed != null) getTapPointsFailed(); });
	}

	public static int QueryTapPoints()
	{
		return 0;
	}

	public static void SpendTapPoints(int points)
	{
		PluginRunner.Later(() => { if (spendTapPointsFailed != null) spendTapPointsFailed(); });
	}

	public static void ShowOffers()
	{
		PluginRunner.Later(() => { if (showOffersFailed != null) showOffersFailed(); });
	}

	/// <summary>
	/// The body is empty here, while the plug-in shows a full-screen ad; the stub raises no video
	/// or view event for it.
	/// </summary>
	public static void ShowFullScreenAd()
	{
	}

	public static void AppPause()
	{
	}

	public static void AppResume()
	{
	}
}
