using GPlugin;
using System;
using UnityEngine;

/// <summary>
/// Static front for the plugin. Every call goes through the Android implementation, which does
/// nothing off device.
/// </summary>
public class GooglePlugin : MonoBehaviour
{
    public static GooglePluginEventManager EventManager;
    private static IGooglePlugin _plugin;
    public static string GOOGLE_PLUS_LOCATION = "GOOGLE_PLUS_LOCATION";
    public static string GOOGLE_PLUS_ID = "GOOGLE_PLUS_ID";
    public static string GOOGPLE_PLUS_AND_SHARE = "GOOGPLE_PLUS_AND_SHARE";
    /// <summary>
    /// Runs on first use of the class. It creates the event manager object that receives
    /// OnInitComplete and OnPlusClick.
    /// </summary>
    static GooglePlugin()
    {

        if (EventManager == null)
        {
            GooglePlugin.EventManager = new GameObject("GooglePluginEventManager").AddComponent(typeof(GooglePluginEventManager)) as GooglePluginEventManager;
        }
        _plugin = new GooglePlugin_Android();
    }

    /// <summary>
    /// Init google plugin.
    /// url: file cfg. you can read google plugin cfg file format. and create your cfg.
    /// </summary>
    /// <param name="url"> url of cfg file on server</param>
    public static void init(string url)
    {
        // A second init is refused once the native side reports initialized.
        if (_plugin != null && !IsInitialized)
            _plugin.init(url);
        else
            Debug.LogError("Google plugin has initialized.");
    }

    /// <summary>
    /// Init google plugin. internal. plugin will be read cfg.json resource in asset folder
    /// and convert it into this plugin.
    /// </summary>
    public static void init()
    {
        if (_plugin != null && !IsInitialized)
            _plugin.init();
        else
            Debug.LogError("Google plugin has initialized.");
    }

    /// <summary>
    /// Create new activity then link to googleplus app of this package name
    /// google+ will be show and enable action: +1. 
    /// Thanks for +1, game thank app maker. and vice versa
    /// </summary>
    /// <param name="appUrl">packagename, or link to googgle plus for this current game app</param>
    public static void showGooglePlus(string appUrl)
    {
        if (IsInitialized)
        {
            _plugin.showGooglePlus(appUrl);
        }
        else
        {
            Debug.LogError("Google plugin not initialized.");
        }
    }

    public static void showGooglePlus()
    {
        if (IsInitialized)
        {
            _plugin.showGooglePlus();
        }
        else
        {
            Debug.LogError("Google plugin not initialized.");
        }
    }


    public static void showGooglePlusByLocation(string location)
    {
        // Three gates apply in turn: a non-empty location, a non-empty stored id, and the location
        // being allowed.
        if (string.IsNullOrEmpty(location))
        {
            Debug.Log("location for id plus IsNullOrEmpty.");
            return;
        }
        string idPlus = packageNameGooglePlus();
        if (string.IsNullOrEmpty(idPlus))
        {
            Debug.Log("id plus IsNullOrEmpty.");
            return;
        }


        // The allowed list is a plain string, "back exit" when unset. Contains is a substring
        // test, so "back" and "exit" pass and "menu" does not.
        string stringLocation = PlayerPrefs.GetString(GOOGLE_PLUS_LOCATION, "back exit");
        bool isContainLocation = stringLocation.Contains(location);
        if (!isContainLocation)
        {
            Debug.Log("not allow  GooglePlus| " + stringLocation + " |location: " + location);
            return;
        }
        string googleShareRatedId = PlayerPrefs.GetString(GOOGPLE_PLUS_AND_SHARE);
        // Skipped when the stored rated id equals the current id, which OnPlusClick stores after
        // any click result.
        if (string.IsNullOrEmpty(googleShareRatedId) || !googleShareRatedId.Equals(idPlus))
        {
            // An id without "http" is treated as a package name and turned into a Play Store link.
            if (!idPlus.StartsWith("http"))
            {
                idPlus = "https://play.google.com/store/apps/details?id=" + idPlus;
            }
            showGooglePlus(idPlus);
            print("--------------Google+ " + idPlus + " ------------------------" + googleShareRatedId);
        }
        else
        {
            print("--------------Google+ RATED: " + idPlus + " ------------------------");
        }
    }
    public static string packageNameGooglePlus()
    {
        return PlayerPrefs.GetString(GOOGLE_PLUS_ID);
    }

    public static void activeService()
    {
        // Unlike the calls below, this only needs _plugin to exist, not IsInitialized.
        if (_plugin != null)
        {
            _plugin.activeService();
        }
    }

    /// <summary>
    /// You can call this method after signin and comeback from one activity to your unity app and want
    /// google plus to appear because of a impressed event, use: showGooglePlusByLocation
    /// </summary>
    public static void execute(long delay = 5000)
    {
        if (_plugin != null)
        {
            _plugin.execute(delay);
        }

    }


    /// <summary>
    /// add google id, banner package, interstitial package id to cfg-json file
    /// show banner while shows the current activity of your cfg-json file and also show
    /// intersititial every 1minue after resume your game after 1minute
    /// </summary>
    /// <param name="bannerPackage">banner package id of this game to cfg-json file</param>
    /// <param name="interPackage">banner interstitial id of this game to cfg-json file</param>
    public static void setupPackageNameActive(string bannerPackage, string interPackage)
    {
        if (IsInitialized)
        {
            _plugin.setupPackageNameActive(bannerPackage, interPackage);
        }
        else
        {
            Debug.LogError("Google plugin not initialized.");
        }
    }

    /// <summary>
    /// add google+ config for plugin.
    /// </summary>
    /// <param name="bannerId">banner id</param>
    /// <param name="showTime">time to show banner</param>
    /// <param name="hideTime">time to hide banner</param>
    /// <param name="bannerDelay">delay run banner</param>
    public static void setupBanner(string bannerId, long showTime, long hideTime, long bannerDelay)
    {
        if (IsInitialized)
        {
            _plugin.setupBanner(bannerId, showTime, hideTime, bannerDelay);
        }
        else
        {
            Debug.LogError("Google plugin not initialized.");
        }
    }

    /// <summary>
    /// add google+ config for plugin
    /// </summary>
    public static void setupIntersititial(string interId, long delay, long period)
    {
        if (IsInitialized)
        {
            _plugin.setupIntersititial(interId, delay, period);
        }
        else
        {
            Debug.LogError("Google plugin not initialized.");
        }
    }

    /// <summary>
    /// enable google plus. It is use for test-dev you must remonte it when uplish app to google market
    /// Set false when publish game
    /// </summary>
    /// <param name="isDeviceTest"></param>
    public static void setDeviceTest(bool isDeviceTest)
    {
        if (IsInitialized)
        {
            _plugin.setDeviceTest(isDeviceTest);
        }
        else
        {
            Debug.LogError("Google plugin not initialized.");
        }
    }
    public static bool IsInitialized
    {
        get
        {
            // Asks the native object every time instead of caching the answer.
            return _plugin != null && _plugin.IsInitialized();
        }
    }

}
