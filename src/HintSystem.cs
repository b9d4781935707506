using UnityEngine;
using PriraDor;

/// <summary>
/// Show the message to screen below players
/// </summary>
public class HintSystem : MonoBehaviour
{
    GameObject hintPrefab;
    static HintSystem mInstance;

    /// <summary>
    /// Instance of this class
    /// </summary>
    public static HintSystem Instance
    {
        get
        {
            // The scene is searched on every access. A persistent HintSystem is created only when
            // none exists.
            mInstance = FindObjectOfType<HintSystem>();
            if(mInstance == null)
            {
                GameObject singleObject = new GameObject("HintSystem");
                DontDestroyOnLoad(singleObject);
                mInstance = singleObject.AddComponent<HintSystem>();
            }
            return mInstance;
        }
    }

    /// <summary>
    /// Show the hint message
    /// </summary>
    /// <param name="message">message</param>
    /// <param name="pos">position on the UI</param>
    /// <param name="duration">duration to show this message</param>
    public void ShowHint(string message, Vector3 pos, float duration, int size, int maxChars)
    {
        tkHintMessage script = null;
        // Each call loads a new hint object, so several hints can be on screen at once. This
        // relies on LoadPrefab filling script.
        UIUtils.LoadPrefab<tkHintMessage>(ref script,"tkHintMessage", true, false);
       
        script.gameObject.transform.position = pos;
        // Size is given as a percentage and passed as a fraction, so 15 becomes 0.15 and 50
        // becomes 0.5.
        float scale = size / 100f;
        script.Show (message, duration, scale,maxChars);
    }

    public void ShowHint(string message, Vector3 pos, float duration, int size, int maxChars, float distance)
    {
        tkHintMessage script = null;
        UIUtils.LoadPrefab<tkHintMessage>(ref script, "tkHintMessage", true, false);

        script.gameObject.transform.position = pos;
        float scale = size / 100f;
        script.Show(message, duration, scale, maxChars, distance);
    }

    public void ShowHint(string message, Vector3 pos, float duration)
    {
        // Defaults are size 15 and maxChars -1, the values the offline hints use.
        ShowHint(message, pos, duration, 15, -1);
    }
}
