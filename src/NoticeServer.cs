/*
 * Shows a server message by springing this object to local y 2.9 over 0.6s, holding it for 3s,
 * then moving it back to y 8 and cancelling any tweens left on the object.
 */
using UnityEngine;

public class NoticeServer : MonoBehaviour {
    private static NoticeServer instance;
    public tk2dTextMesh txtNotice;

    public static NoticeServer GetInstance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<NoticeServer>();
            }

            return instance;
        }
    }

    public void Show(string txt)
    {
        txtNotice.text = txt;

        LeanTween.moveLocalY(this.gameObject, 2.9f, 0.6f).setEase(LeanTweenType.easeSpring).setOnComplete(() =>
        {
            LeanTween.moveLocalY(this.gameObject, 8f, 0.6f).setDelay(3f).setOnComplete(() =>
            {
                LeanTween.cancel(this.gameObject);
            });
        });
    }
}
