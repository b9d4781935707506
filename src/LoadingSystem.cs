/*
 * Keeps one loading overlay for the whole game. The Instance getter builds it on first use from
 * the "LoadingSystem" resource prefab, attaches it under the scene's UIRoot and leaves it
 * inactive. ShowLoading and HideLoading toggle its object, and the isShowing flag makes a repeated
 * call do nothing.
 */
using UnityEngine;

public class LoadingSystem : MonoBehaviour
{
    bool isShowing = false;
    private static LoadingSystem mInstance;

    public static LoadingSystem Instance
    {
        get
        {
            // Built only once, because DontDestroyOnLoad keeps the object across scene loads and
            // later scenes reuse it.
            if (mInstance == null)
            {
                GameObject loadingSystemPrefab = (GameObject)Resources.Load("LoadingSystem");
                var loadingObj = (GameObject)Instantiate(loadingSystemPrefab);
                UIRoot root = FindObjectOfType<UIRoot>();
                if (root != null)
                {
                    // Without a UIRoot the overlay is still created, only left unparented.
                    loadingObj.transform.parent = root.gameObject.transform;
                    loadingObj.transform.localScale = Vector3.one;
                }
                else Debug.LogError("LoadingSystem show incorrect because of UIRoot not found. Rename UIRoot of this Script same as your gameobject name ");
                mInstance = loadingObj.GetComponent<LoadingSystem>();
                DontDestroyOnLoad(loadingObj);
                loadingObj.SetActive(false);
            }
            return mInstance;
        }
    }

    public void ShowLoading()
    {
        if (isShowing)
            return;
        isShowing = true;
        gameObject.SetActive(true);
    }

    public void HideLoading()
    {
        if (!isShowing)
            return;
        isShowing = false;
        gameObject.SetActive(false);
    }

    public bool IsShowwing
    {
        get { return isShowing; }
    }

    void Update()
    {
        // Update runs only while the object is active, so Escape closes the overlay only while it
        // is showing.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            HideLoading();
        }
    }

}
