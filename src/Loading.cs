using UnityEngine;
using System.Collections;

public class Loading : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Starts loading HomeScene as soon as this scene starts.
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
