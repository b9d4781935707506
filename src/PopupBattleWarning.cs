/*
 * Shows a warning text by springing the object from its saved start position up to world y 3.02,
 * then, after a two-second pause, moving it to y 5.
 */
using UnityEngine;

public class PopupBattleWarning : MonoBehaviour {
    private static PopupBattleWarning instance;
    public static PopupBattleWarning GetInstance
    {
        get
        {
            if(instance == null)
            {
                instance = FindObjectOfType(typeof(PopupBattleWarning)) as PopupBattleWarning;
            }
            return instance;
        }
    }
    public tk2dTextMesh txtText;
    private Vector3 beginPos;
    void Awake()
    {
        beginPos = transform.position;
    }
    public void Show(string txt)
    {
        // Cancelling running tweens and resetting to the start position lets a new call restart
        // cleanly, even mid-animation.
        LeanTween.cancel(gameObject);
        txtText.text = txt;
        transform.position = beginPos;
        LeanTween.moveY(gameObject, 3.02f, 0.6f).setEase(LeanTweenType.easeSpring).setOnComplete(() => { 
            LeanTween.moveY(gameObject, 5f, 0.6f).setDelay(2f).setOnComplete(() => {
                
            });
        });
    }
}
