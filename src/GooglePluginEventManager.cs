/*
 * Receives plugin callbacks as named messages on a persistent object and re-raises them as static
 * events for any subscriber. A click stores the current Google+ id under the shared key, and
 * GooglePlugin.showGooglePlusByLocation compares against that key to skip the prompt. An init
 * result of "1" also calls GooglePlugin.activeService.
 */
using System;
using UnityEngine;

public class GooglePluginEventManager : MonoBehaviour
{
    public static event Action<string> onInitComplete;
    public static event Action<string> onPlusClickEvent;
    void Awake()
    {
        this.gameObject.name = this.GetType().ToString();
        // Keeps this object across scene loads, so callbacks arriving after a scene change still
        // find it.
        DontDestroyOnLoad(this);
    }


    void OnPlusClick(string resultCode)
    {
        Debug.Log("OnPlusClick----" + resultCode);
        string idPlus = GooglePlugin.packageNameGooglePlus();
        if (!string.IsNullOrEmpty(idPlus))
        {
            PlayerPrefs.SetString(GooglePlugin.GOOGPLE_PLUS_AND_SHARE, idPlus);
        }
        if (onPlusClickEvent != null)
        {
            onPlusClickEvent(resultCode);
        }
        // Only "-1" shows the thank-you toast; any other code only raises the event.
        if ("-1".Equals(resultCode))
        {
            VelroRo.VelroRoAPI.toast("Thank you for your vote!");
        }
    }

    //code init complete String.
    void OnInitComplete(string resultCode)
    {
        if ("1".Equals(resultCode))
        {
            Debug.Log("********** Android Google plugin Online initialized **********");
            GooglePlugin.activeService();
        }
        else
        {
            Debug.LogError("********** Android Google plugin Online coun't initialized (" + resultCode + ") **********");
        }
        if (onInitComplete != null)
        {
            onInitComplete(resultCode);
        }
    }
}
