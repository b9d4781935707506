/*
 * Fills the user panel from a JoinOnline record: it sets the name by context type and the exp bar,
 * slides the panel into view, and hides the loading overlay. The instance is found lazily in the
 * scene.
 */
using UnityEngine;

public class PanelUserInfo : MonoBehaviour {

    private static PanelUserInfo instance;

    public static PanelUserInfo GetInstance {
        get {
            if (instance == null) {
                instance = GameObject.FindObjectOfType<PanelUserInfo>();
            }
            return instance;
        }
    }

    public UILabel txtUserName;
    public UILabel txtLevel;
    public UILabel txtCurrentExp;
    public UILabel txtNextExp;

    public UISprite expLine;

    public void UpdateInfoUser(JoinOnline data)
    {
        // If type is neither 1 nor 0, the name label keeps its current text.
        if(RenbeDor.RenbeDorContext.type == 1)
        {
            txtUserName.text = RenbeDor.RenbeDorContext.username;
        }
        else if(RenbeDor.RenbeDorContext.type == 0)
        {
            txtUserName.text = "Guest" + RenbeDor.RenbeDorContext.imei;
        }
        
        // The fill is progress within the current level: with previous 100, current 150 and next
        // 200 it is 50 / 100 = 0.5. If next equals previous, the float division gives infinity or
        // NaN instead of throwing.
        expLine.fillAmount = (float)(data.currentExp - data.previousLevelExp) / (data.nextLevelExp - data.previousLevelExp);
        LeanTween.moveLocalY(this.gameObject, -262f, 1f);
        LoadingSystem.Instance.HideLoading();
    }
}
