/*
 * Debug screen drawn with immediate-mode GUI for trying the plugin. It lets you edit a config URL
 * and open it, init online with that URL or offline without one, ask for the Google+ prompt at
 * location "back", quit, and enable logging. It subscribes to the event manager's static events
 * while enabled and unsubscribes when disabled. isOffline remembers which init button was pressed
 * last, so only an offline init sets up banner and interstitial when completion arrives.
 */
using UnityEngine;

public class GooglePlusTest : MonoBehaviour
{
    private bool isOffline = false;
    private string url = "http://adconfig.example/adsm/file.cfg";
    void OnEnable()
    {
        GooglePluginEventManager.onPlusClickEvent += onPlusClickEvent;
        GooglePluginEventManager.onInitComplete += onInitComplete;
    }
    void OnDisable()
    {
        GooglePluginEventManager.onPlusClickEvent -= onPlusClickEvent;
        GooglePluginEventManager.onInitComplete -= onInitComplete;
    }
    private void Start()
    {
        // GooglePlugin forwards this only when the plugin is already initialized and otherwise
        // logs an error. The EnableLog button repeats the call later.
        GooglePlugin.setDeviceTest(true);
        print("------------------endable log: " + VelroRo.VelroRoAPI.isDebugLog());
    }
    void OnGUI()
    {
        float buttonY = 5.0f;
        float startX = 5.0f;

        // If either screen side is at least 800 px, buttons are 320x80 instead of 160x40. Each
        // drawn button moves buttonY down by height plus 10, so on small screens the first sits at
        // y=55, the next at y=105.
        float buttonW = ((Screen.width >= 800 || Screen.height >= 800) ? 320 : 160);
        float buttonH = (((Screen.width >= 800 || Screen.height >= 800) ? 80 : 40));
        float delta = buttonH + 10;

        //======================================================================
        GUILayout.BeginHorizontal();
        GUILayout.Label("URL", GUILayout.MaxWidth(150));
        url = GUILayout.TextField(url, GUILayout.MaxWidth(550));
        GUILayout.EndHorizontal();
        if (GUI.Button(new Rect(startX, buttonY += delta, buttonW, buttonH), "OPEN"))
        {
            VelroRo.VelroRoAPI.openApk(url);
        }
        // Shown only before initialization; because buttonY grows only when a button is drawn,
        // hiding these two moves the later buttons up.
        if (!GooglePlugin.IsInitialized)
        {
            if (GUI.Button(new Rect(startX, buttonY += delta, buttonW, buttonH), "Init Online"))
            {
                print("url: " + url);
                isOffline = false;
                GooglePlugin.init(url);
            }
        }
        if (!GooglePlugin.IsInitialized)
        {
            if (GUI.Button(new Rect(startX, buttonY += delta, buttonW, buttonH), "Init Offline"))
            {
                isOffline = true;
                GooglePlugin.init();
            }
        }
        if (GUI.Button(new Rect(startX, buttonY += delta, buttonW, buttonH), "Test Google+"))
        {
            // "back" is found by substring in the default allowed locations "back exit", so the
            // prompt passes that check unless a different list was stored.
            GooglePlugin.showGooglePlusByLocation("back");
        }
        if (GooglePlugin.IsInitialized)
        {
            if (GUI.Button(new Rect(startX, buttonY += delta, buttonW, buttonH), "Quit"))
            {
                Application.Quit();
            }
        }
        if (GUI.Button(new Rect(startX, buttonY += delta, buttonW, buttonH), "EnableLog"))
        {
            GooglePlugin.setDeviceTest(true);
            VelroRo.VelroRoAPI.enableDebugLogging(true);
        }
    }
    private void onInitComplete(string resultCode)
    {
        print("onInitComplete: " + resultCode);
        if (isOffline)
        {
            print("setup offline");
            // Per setupBanner's parameters: show 15000, hide 2000, start delay 5000; the
            // interstitial gets delay 1000 and period 1000.
            GooglePlugin.setupBanner("ca-app-pub-3940256099942544/6300978111", 15000, 2000, 5000);
            GooglePlugin.setupIntersititial("YOUR_INTERSTITIAL_AD_UNIT_ID", 1000, 1000);
        }
        VelroRo.VelroRoAPI.toast("onInitComplete: " + resultCode);
    }
    private void onPlusClickEvent(string resultCode)
    {
        print("onPlusClickEvent: " + resultCode);
        VelroRo.VelroRoAPI.toast("onPlusClickEvent: " + resultCode);
    }

}
