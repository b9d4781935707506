/*
 * Runs an Android start-up screen that loads the next scene when the main expansion (OBB) file is
 * already present. When it is not, the screen fetches the file from a server and then restarts the
 * app. Start picks the branch by checking the main OBB path. While the file downloads,
 * CheckProgress polls a Java helper every one to three seconds. Public callbacks then update the
 * log, the progress bar and the Wi-Fi button. In the branch where the file exists, checkError is
 * false, and every callback except onDownloadCompleted returns at once. On completion, a relaunch
 * is scheduled and the process exits.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class DownloadObb : MonoBehaviour
{
	public UISprite LoadingBar;
	public UISprite LoadingBarBg;
	/// <summary>
	/// Drawn each frame by OnGUI at the bottom of the screen.
	/// </summary>
	private string logtxt = string.Empty;
	private string expPath;
	/// <summary>
	/// Part of the OBB file name that is requested from the server.
	/// </summary>
	static public int buildVersion = 21;
    
	private string downloadUrl = "https://downloads.example/";
    /// <summary>
    /// Guards LoadLevel so the file is opened and the scene loaded at most once.
    /// </summary>
    private bool downloadStarted = false;
	private bool isNetworkDisconected = false;
    private int lineCount = 0;
    /// <summary>
    /// True only while a download may be running; it gates all callbacks but onDownloadCompleted.
    /// </summary>
    private bool checkError = true;
    public GUISkin mySkin;
    //Scene to load for your game
    public string nextScene = "HomeScene";
    
    /// <summary>
    /// Passing true replaces the whole log. When appending, the 21st line is added and then cleared
    /// together with the rest, and the count restarts at 1.
    /// </summary>
    private void LogScreenText(string t, bool clearOldText)
    {
    	if (clearOldText)
    	{
    		logtxt = t;
    	}
    	else
    	{
    		logtxt = logtxt + t + "\n";
            if (lineCount >= 20)
            {
                lineCount = 0;
                logtxt = string.Empty;                
            } 			           
            lineCount++;
    	}
    }

    // Use this for initialization
    void Start()
    {
        //only take affect in download scene
        ObbDownloadManager.init();
        StartCoroutine(CheckProgress());

		//Calculate the path for the obb if it exists.
		expPath = GooglePlayDownloader.GetExpansionFilePath();

    	// A null path means no main OBB is present yet, which picks the download branch.
    	string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);

    	if (mainPath == null)
        {            
            // The waiting message appears only on the first data load; later starts show an empty
            // log until a callback writes.
            if(GameSharePref.IsFirstLoadData())
                LogScreenText("Downloading data. Please wait ...", true);

            string name = string.Concat("main." , buildVersion , ".com.calratix.hol.obb");
            // The file name is appended to the base URL, giving a name like main.21.<package>.obb
            // with buildVersion 21.
            downloadUrl += name;
            ObbDownloadManager.FetchOBBFromServer (downloadUrl);
        }
        else
        {
            // Mutes the download callbacks, because no download runs in this branch.
            checkError = false;
            ShowIndicator();
            
            // The bar stays hidden here; only onDownloadProgress turns it back on.
            LoadingBar.enabled = false;
            LoadingBarBg.enabled = false;
            LogScreenText("Loading game ...", true);
            StartCoroutine(LoadLevel());        
        }
    }
    private void ShowIndicator()
    {
        Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Small);
        Handheld.StartActivityIndicator();
    }

    void ShowRestartText()
    {
        ShowIndicator();
        LogScreenText("Application restarting ...", true);
    }


    /// <summary>
    /// Uses the Android alarm service to schedule the player's proxy activity about 100 ms ahead
    /// through a PendingIntent. It then ends the process with System.exit, so the relaunched app
    /// starts fresh and finds the finished file.
    /// </summary>
    void reloadApplication()
    {
        using (AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {           
            AndroidJavaObject activity = cls.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject context = activity.Call<AndroidJavaObject>("getApplicationContext");
            AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent", 
                new object[]{context, new AndroidJavaClass("com.unity3d.player.UnityPlayerProxyActivity")});
            int requestID = 123456;
            AndroidJavaObject pendingIntent = new AndroidJavaClass("android.app.PendingIntent").CallStatic<AndroidJavaObject>("getActivity",
                new object[]{activity.Call<AndroidJavaObject>("getApplicationContext"), requestID, intent, 0x10000000});
            AndroidJavaObject alarmManager = context.Call<AndroidJavaObject>("getSystemService", new object[]{"alarm"});
            alarmManager.Call("set", new object[]
            {
                1,
                new AndroidJavaClass("java.lang.System").CallStatic<long>("currentTimeMillis", new object[0]) + 100,
                pendingIntent});
            
            new AndroidJavaClass("java.lang.System").CallStatic("exit", new object[]{0});
        }
    }
    void OnGUI()
    {
        GUI.skin = mySkin;
    	GUI.Label(new Rect(10, Screen.height - 20, Screen.width, Screen.height - 20 + 10), logtxt);

    	// The button is set only by onDownloadError with the exact reason "Network not connected";
    	// every other callback clears it.
    	if (isNetworkDisconected) 
        {
            if (GUI.Button(new Rect(Screen.width / 2 - 75, Screen.height / 2 - 25, 150, 50), "Wifi Settings")) 
            {
                OnYesLaunchWifiSettingClick();
            }
    	}
    }    
    
    public IEnumerator CheckProgress()
    {
        // Never ends on its own; the loop runs for as long as the component's coroutines run.
        while (true)
        {
            // It is necessary because the download status need the main thread to be check.
            yield return new WaitForSeconds(UnityEngine.Random.Range(1f,3f));
            using (AndroidJavaClass obbDownloadUtil = new AndroidJavaClass("com.obb.main.ObbDownloadUtil"))
            {
                obbDownloadUtil.CallStatic("checkDownloadStatus");
            }
        }
    }
    //------------------------------------------------------------------------------------------------
    // Update is called once per frame
    //------------------------------------------------------------------------------------------------
    void Update()
    {
    	//Exit the app when pressing back
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }  
    }
    protected IEnumerator LoadLevel()
    {
        string mainPath = string.Empty;
        // Polls every 0.1 s until the main OBB path appears.
        do
        {
            yield return new WaitForSeconds(0.1f);
            mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
        } while (mainPath == null); 

        if (!downloadStarted)
        {      
            downloadStarted = true;
            var uri = "file://" + mainPath;

            // Opens the local file through WWW before switching scenes; any error stops here with
            // the reason in the log and no scene change.
            WWW www = WWW.LoadFromCacheOrDownload(uri, 0);

            yield return www;
        	if (www.error != null) 
            {
            	LogScreenText(string.Concat("Load fail: ", www.error) , true);
        	}
        	else 
            {
                Application.LoadLevel(nextScene);
			}
        }
    }
    
    private void OnYesLaunchWifiSettingClick()
    {
        using(AndroidJavaClass obbDownloadUtil = new AndroidJavaClass ("com.obb.main.ObbDownloadUtil"))
        {
            obbDownloadUtil.CallStatic("launchNetworkSetting");
        }
    }
    
    private void QuitApplication()
    {
        Application.Quit();
    }
    
    /// <summary>
    /// Runs even when checkError is false, so completion always triggers the restart.
    /// </summary>
    public void onDownloadCompleted(string filePath)
    {
        LoadingBar.fillAmount = 1f;
        isNetworkDisconected = false;
        this.reloadApplication();
    }
    
    public void onDownloadCancel()
    {
        // The same guard in each callback below ignores plug-in reports once the existing-file
        // branch has muted them.
        if (!checkError)
        {
            return;
        }
        
        isNetworkDisconected = false;
        this.LogScreenText("Download Cancel", true);
    }
    
    //Possible error code:
    //    Network not connected
    public void onDownloadError(string reason)
    {
        
        if (!checkError)
        {
            return;
        }
        
        isNetworkDisconected = false;
        LogScreenText("Download Error. " + reason , true);
        // The reason line is overwritten at once by the generic message unless the reason matches
        // exactly; in that case it stays and the Wi-Fi button appears.
        if (reason == "Network not connected")
        {
            isNetworkDisconected = true;
        }
        else
        {
            LogScreenText("Download Error. Please download later", true);
        }
    }

    public void onDownloadPause(string reason)
    {
        if (!checkError)
        {
            return;
        }
        
        isNetworkDisconected = false;
        // A pause is reported to the user as resuming.
        LogScreenText("Download resuming ...", true);        
    }
    
    public void downloadPendding()
    {
        if (!checkError)
        {
            return;
        }
        
        isNetworkDisconected = false;
        LogScreenText("Download resuming ...", true);
    }

    public void downloadRunning()
    {
        if (!checkError)
        {
            return;
        }
        
        isNetworkDisconected = false;
    }

    public void onDownloadProgress(string progress)
    {
        if (!checkError)
        {
            return;
        }
        
        isNetworkDisconected = false;
        LoadingBar.enabled = true;
        LoadingBarBg.enabled = true;
        // The plug-in writes the progress with a dot as its decimal mark, whatever the device's
        // culture, so it is read with the invariant culture.
        float percentCompleted = float.Parse(progress, System.Globalization.CultureInfo.InvariantCulture);
        // For example, "45.6" becomes 46, giving a fill of 0.46 and the text "46 % completed";
        // "99.6" rounds to 100 and shows the restart text.
        percentCompleted = Mathf.RoundToInt(percentCompleted);
        
        LoadingBar.fillAmount = percentCompleted/100f;
        LogScreenText("Downloading data " + percentCompleted + " % completed", true);

        if (percentCompleted == 100)
        {
            ShowRestartText();
        }
    }
    public void OnDownloadStateSuccess()
    {
        if (!checkError)
        {
            return;
        }
        
        LoadingBar.fillAmount = 1f;
        // Only the text changes here; the actual restart happens in onDownloadCompleted.
        ShowRestartText();
    }    
}
