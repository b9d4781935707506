using UnityEngine;
using System.Collections;

public class Loading : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Starts the SDK; its callback loads HomeScene.
        RenbeDor.BF.Init(OnInitComplete);
	}

    void OnInitComplete()
    {
        StartCoroutine(Load());
    }
    IEnumerator Load()
    {
        //Indicater 
        Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Small);
        Handheld.StartActivityIndicator();
        //Make sure all plugins is loaded
        yield return new WaitForSeconds(0);
        Application.LoadLevelAsync("HomeScene");
    }
}
