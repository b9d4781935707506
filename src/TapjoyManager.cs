/*
 * Connects to Tapjoy, shows the offer wall and a preloaded direct-play video, and turns earned tap
 * points into game coins. Awake subscribes handlers to the static TapjoyPlugin events, and
 * OnDisable removes them again. After an offer wall or video, CheckTapjoyEarn polls the balance
 * every 3 seconds through InvokeRepeating. A successful reply stops the polling, reports the
 * points to the server when online, adds them to the saved coins and spends them on Tapjoy.
 * isConnected gates ShowOffer and WatchVideo, and shouldTransition stops pause and resume from
 * being forwarded to the plugin.
 */
using UnityEngine;
using System.Collections.Generic;
using PriraDor;

public class TapjoyManager : MonoBehaviour, ITapjoyEvent {
	private bool viewIsShowing;
	private bool shouldTransition;
	
	string tapPointsLabel = string.Empty;
	private TapjoyEvent diectPlayEvent;
	private TapjoyEvent sampleEvent;

	static TapjoyManager instance;
	private bool isConnected =false;

	//functionality
	public static TapjoyManager Instance {
		get{
			// Searches the scene on every access. If there is no manager, it creates a persistent
			// object that carries both TapjoyPlugin and this manager, and AddComponent runs Awake
			// at once so the event handlers are subscribed.
			instance = FindObjectOfType<TapjoyManager>();
			if (instance == null){
				GameObject gameObj = new GameObject("[TapjoyManager]");
				DontDestroyOnLoad(gameObj);

				gameObj.AddComponent<TapjoyPlugin>();
				instance = gameObj.AddComponent<TapjoyManager>();
			}
			return instance;
		}
	}

	/// <summary>
	/// Counts failed balance fetches since polling was last started; HandleGetTapPointsFailed stops
	/// polling when it reaches 4.
	/// </summary>
	private int tryCount = 0;

	static string ENABLE_LOGGING_IOS = "TJC_OPTION_ENABLE_LOGGING";
	static string ENABLE_LOGGING_ANDROID = "enable_logging";
	/// <summary>
	/// Only requests a connection and does not wait for it. isConnected turns true only in
	/// HandleTapjoyConnectSuccess, so a second call made before that reply sends another request.
	/// On platforms other than Android and iOS nothing is sent.
	/// </summary>
	public void Connect(){
		if (isConnected)
						return;
		// The calling thread is attached to the JVM before the plugin makes JNI calls on Android.
		if(Application.platform == RuntimePlatform.Android)
			AndroidJNI.AttachCurrentThread();

		Dictionary<string, object> connectFlags = new Dictionary<string, object>();
		// Each platform uses a different key for the logging option, so the same flag is added
		// under a different name.
		if(Application.platform == RuntimePlatform.Android)
		{
			connectFlags.Add (ENABLE_LOGGING_ANDROID, true);
			TapjoyPlugin.RequestTapjoyConnect("YOUR_TAPJOY_ANDROID_APP_ID", "YOUR_TAPJOY_ANDROID_SECRET_KEY", connectFlags);
		}
		else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			connectFlags.Add (ENABLE_LOGGING_IOS, true);
			connectFlags.Add("TJC_OPTION_COLLECT_MAC_ADDRESS", "1");
			TapjoyPlugin.RequestTapjoyConnect("YOUR_TAPJOY_IOS_APP_ID", "YOUR_TAPJOY_IOS_SECRET_KEY", connectFlags);

		}

	}

	void Start () {
	}
	
	public void ShowOffer () {
		if (isConnected) {
				shouldTransition = true;
				TapjoyPlugin.ShowOffers();
				tryCount = 0;
				// Polls once at once and then every 3 seconds; the first successful balance reply
				// cancels the polling.
				InvokeRepeating("CheckTapjoyEarn", 0, 3f);
		} else {
			ShowTapjoyNote ();
		}
	}


	private void CheckTapjoyEarn(){
		TapjoyPlugin.GetTapPoints();
	}

	private void ShowTapjoyNote(){
		// Only the network state decides which message is shown.
		if (RenbeDor.ConnectionManager.Instance.isOnline) {
				PriraDor.PopupSystem.Instance.ShowPopupInform ("Inform", "Tapjoy is connecting! Try again later");	
		} else
				PriraDor.PopupSystem.Instance.ShowPopupInform ("Inform", "Tapjoy not connected! Try again later");

	}

	#region WATCH VIDEO
	public void WatchVideo(){
		if (isConnected) {
				// diectPlayEvent is created in HandleTapjoyConnectSuccess right after isConnected
				// is set, so it exists once this check passes.
				if (diectPlayEvent.IsContentAvailable()) {
						if(diectPlayEvent.IsContentReady()) {
							shouldTransition = true;
							diectPlayEvent.Show();
						} else {
							tapPointsLabel = "Direct play video not ready to show.";
							PriraDor.PopupSystem.Instance.ShowPopupInform("Inform", "Direct play video not ready to show.");
						}
				} else {
						tapPointsLabel = "No direct play video to show.";
						PriraDor.PopupSystem.Instance.ShowPopupInform("Inform", "No direct play video to show.");
				}
		} else {
			ShowTapjoyNote();
		}
	}
	#endregion
	
	void Awake()
	{
		// assign the tapjoy callback delegates
		TapjoyPlugin.connectCallSucceeded += HandleTapjoyConnectSuccess;
		TapjoyPlugin.connectCallFailed += HandleTapjoyConnectFailed;
		TapjoyPlugin.getTapPointsSucceeded += HandleGetTapPointsSucceeded;
		TapjoyPlugin.getTapPointsFailed += HandleGetTapPointsFailed;
		TapjoyPlugin.spendTapPointsSucceeded += HandleSpendTapPointsSucceeded;
		TapjoyPlugin.spendTapPointsFailed += HandleSpendTapPointsFailed;
		TapjoyPlugin.tapPointsEarned += HandleTapPointsEarned;
		
		TapjoyPlugin.videoAdStarted += HandleVideoAdStarted;
		TapjoyPlugin.videoAdFailed += HandleVideoAdFailed;
		TapjoyPlugin.videoAdCompleted += HandleVideoAdCompleted;
		
		TapjoyPlugin.viewOpened += HandleViewOpened;
		TapjoyPlugin.viewClosed += HandleViewClosed;
		TapjoyPlugin.showOffersFailed += HandleShowOffersFailed;
	}
	
	void OnApplicationPause( bool pause )
	{
		ScreenLogger.LogMessage( "C#: Application Pause: " + pause + " expected transition: " + shouldTransition );
		// Pause and resume reach the plugin only while shouldTransition is false; after ShowOffer
		// or WatchVideo has set it, focus changes are only logged.
		if( ! shouldTransition )
		{
			if( pause )
				TapjoyPlugin.AppPause();
			else
				TapjoyPlugin.AppResume();
		}
	}
	
	// remove all event handlers
	void OnDisable()
	{
		ScreenLogger.LogMessage( "C#: Disabling and removing Tapjoy Events" );
		
		TapjoyPlugin.connectCallSucceeded -= HandleTapjoyConnectSuccess;
		TapjoyPlugin.connectCallFailed -= HandleTapjoyConnectFailed;
		TapjoyPlugin.getTapPointsSucceeded -= HandleGetTapPointsSucceeded;
		TapjoyPlugin.getTapPointsFailed -= HandleGetTapPointsFailed;
		TapjoyPlugin.spendTapPointsSucceeded -= HandleSpendTapPointsSucceeded;
		TapjoyPlugin.spendTapPointsFailed -= HandleSpendTapPointsFailed;
		TapjoyPlugin.tapPointsEarned -= HandleTapPointsEarned;
		
		TapjoyPlugin.videoAdStarted -= HandleVideoAdStarted;
		TapjoyPlugin.videoAdFailed -= HandleVideoAdFailed;
		TapjoyPlugin.videoAdCompleted -= HandleVideoAdCompleted;
		
		TapjoyPlugin.viewOpened -= HandleViewOpened;
		TapjoyPlugin.viewClosed -= HandleViewClosed;
		TapjoyPlugin.showOffersFailed -= HandleShowOffersFailed;
	}
	
	#region Tapjoy Delegate Methods
	
	public void HandleTapjoyConnectSuccess()
	{
		isConnected = true;
		// Fetches the balance at once so any unspent points are credited, then creates and
		// preloads the first direct-play video event.
		TapjoyPlugin.GetTapPoints();
		
		diectPlayEvent = new TapjoyEvent( "video_unit", this );
		diectPlayEvent.EnablePreload( true );
		diectPlayEvent.Send();
		
		ScreenLogger.LogMessage("HandleTapjoyConnectSuccess");
	}
	
	public void HandleTapjoyConnectFailed()
	{
		isConnected = false;
		ScreenLogger.LogMessage("HandleTapjoyConnectFailed");
	}
	
	void HandleGetTapPointsSucceeded (int points)
	{
		ScreenLogger.LogMessage("HandleGetTapPointsSucceeded" + points);
		// Every reply ends the polling loop, even a reply of zero points.
		CancelInvoke("CheckTapjoyEarn");	

		if (RenbeDor.ConnectionManager.Instance.isOnline) {
				// The report is sent for every reply while online, including a reply of zero
				// points.
				RenbeDor.ConnectionManager.Instance.Send(new CSETapjoyEernReq(points, "Tapjoy earned"));		
		}

		// Example: a reply of 50 with 120 saved coins saves 170, then spends 50 on Tapjoy so the
		// next fetch returns 0 and the same points are not added twice.
		if (points > 0) {
			PriraDor.PopupSystem.Instance.ShowPopupInform("Inform", "Configuration! You earned " +points + " coins");
			GameSharePref.SaveCurrentCoins(GameSharePref.GetCurrentCoins() + points);
			TapjoyPlugin.SpendTapPoints(points);
			
		}
		
	}
	
	public void HandleGetTapPointsFailed ()
	{
		tryCount++;
		// The counter is checked with ==, so polling stops on the 4th failure and the count goes
		// back to 0.
		if (tryCount == 4) {
			tryCount = 0;
			CancelInvoke("CheckTapjoyEarn");	
		}
		
		ScreenLogger.LogMessage("HandleGetTapPointsFailed");
	}
	
	public void HandleSpendTapPointsSucceeded (int points)
	{
		tapPointsLabel = "Total TapPoints: " + TapjoyPlugin.QueryTapPoints();
		ScreenLogger.LogMessage("HandleSpendTapPointsSucceeded");
	}
	
	public void HandleSpendTapPointsFailed ()
	{
		ScreenLogger.LogMessage("HandleSpendTapPointsFailed");
	}

	public void HandleAwardTapPointsSucceeded()
	{
		tapPointsLabel = "Total TapPoints: " + TapjoyPlugin.QueryTapPoints();
		ScreenLogger.LogMessage("HandleAwardTapPointsSucceeded");
	}
	
	public void HandleAwardTapPointsFailed()
	{
		ScreenLogger.LogMessage("HandleAwardTapPointsFailed");
	}
	
	public void HandleTapPointsEarned(int points)
	{
		tapPointsLabel = "Currency Earned: " + points;
		ScreenLogger.LogMessage("HandleTapPointsEarned " + points);
	}
	
	// Callback for Get Full Screen Ad
	public void HandleGetFullScreenAdSucceeded()
	{
		ScreenLogger.LogMessage("HandleGetFullScreenAdSucceeded");
		TapjoyPlugin.ShowFullScreenAd();
	}
	
	public void HandleGetFullScreenAdFailed()
	{
		ScreenLogger.LogMessage("HandleGetFullScreenAdFailed");
	}
	
	public void HandleVideoAdStarted()
	{
		ScreenLogger.LogMessage("HandleVideoAdStarted");
	}
	
	public void HandleVideoAdFailed()
	{
		ScreenLogger.LogMessage("HandleVideoAdFailed");
	}
	
	public void HandleVideoAdCompleted()
	{
		// User has watched the video, grant them the promised reward
		tryCount = 0;
		// Resets the failure count and restarts polling so the video reward is added to the coins.
		InvokeRepeating("CheckTapjoyEarn", 0, 3f);	
		ScreenLogger.LogMessage("HandleVideoAdCompleted");
	}
	
	public void HandleViewOpened( TapjoyViewType viewType )
	{
		viewIsShowing = true;
		ScreenLogger.LogMessage("HandleViewOpened");
	}
	
	public void HandleViewClosed( TapjoyViewType viewType )
	{	
		// Restarts polling when an offer wall or video view closes; tryCount keeps its current
		// value here.
		InvokeRepeating("CheckTapjoyEarn", 0, 3f);	
		ScreenLogger.LogMessage("HandleViewClosed");
		viewIsShowing = false;
	}
	
	public void HandleShowOffersFailed()
	{
		// Stops the polling that ShowOffer started, since no offer wall opened.
		CancelInvoke("CheckTapjoyEarn");	
		ScreenLogger.LogMessage("HandleShowOffersFailed");
		PriraDor.PopupSystem.Instance.ShowPopupInform("Inform", "No offer avalabile at the moment");
	}
	#endregion
	
	#region ITapjoyEvent delegate
	
	// ITapjoyEvent
	public void SendEventSucceeded( TapjoyEvent tapjoyEvent, bool contentIsAvailable )
	{
		ScreenLogger.LogMessage("C#: SendEventSucceeded, contentIsAvailable: " + contentIsAvailable + " for event: " + tapjoyEvent.GetName() );
	}
	
	// ITapjoyEvent
	public void ContentIsReady( TapjoyEvent tapjoyEvent, int status )
	{
		ScreenLogger.LogMessage("C#: ContentIsReady for event: " + tapjoyEvent.GetName() + " with status: " + status );
	}
	
	// ITapjoyEvent
	public void SendEventFailed( TapjoyEvent tapjoyEvent, string error )
	{
		ScreenLogger.LogMessage("C#: SendEventFailed for event: " + tapjoyEvent.GetName() + " with error: " + error );
	}
	
	// ITapjoyEvent
	public void ContentDidAppear( TapjoyEvent tapjoyEvent )
	{
		ScreenLogger.LogMessage("C#: ContentDidAppear for event: " + tapjoyEvent.GetName() );
	}
	
	// ITapjoyEvent
	public void ContentDidDisappear( TapjoyEvent tapjoyEvent )
	{
		// When the direct-play video closes, a new event is created and preloaded so that
		// WatchVideo has content again.
		if( tapjoyEvent.GetName() == diectPlayEvent.GetName() )
		{
			diectPlayEvent = new TapjoyEvent( "video_unit", this );
			
			diectPlayEvent.EnablePreload( true );
			diectPlayEvent.Send();
			
			tapPointsLabel = "Loading next direct play event.";
		}
		ScreenLogger.LogMessage("C#: ContentDidDisappear for event: " + tapjoyEvent.GetName() );
	}
	
	#endregion
	
	#region TapjoyEventRequest Delegate
	
	public void DidRequestAction( TapjoyEvent tapjoyEvent, TapjoyEventRequest request )
	{
		ScreenLogger.LogMessage("C#: DidRequestAction type:" + request.type + ", identifier:" + request.identifier + ", quantity:" + request.quantity);
		
		// The request is marked completed at once; the handler only logs its type, identifier and
		// quantity.
		request.EventRequestCompleted();
	}
	#endregion

	public void ResetTapPointsLabel(){
		tapPointsLabel = "Updating Tap Points...";
	}
	
}
