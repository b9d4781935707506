/*
 * Shows the defeat screen and decides how the player leaves it. In offline play the labels and
 * buttons are hidden, and after a 1.5 s delay any click returns to the main game scene. In online
 * fights the replay and continue buttons are wired instead, and a morale figure is shown.
 */
using UnityEngine;
using PriraDor;

public class PopupLose : MonoBehaviour {

    private static PopupLose instance;
    public static PopupLose GetInstance {
        get {
            if (instance == null) { instance = FindObjectOfType<PopupLose>(); }
            return instance;
        }
    }

    public GameObject fade;
    private bool canTap;

    public UIButton btnReplay;
    public UIButton btnContinue;
    public UILabel txtMorale;
    public UILabel txtYouLose;
    public UILabel txtInfoTouch;

    public void Show() {
        fade.SetActive(true);
        if (!BattleFight.IsFightOnline)
        {
            // canTap stays false for 1.5 s, so Update ignores clicks during that time.
            LeanTween.delayedCall(1.5f, () => canTap = true);
        }
        else
        {
            PriraDor.UIUtils.RegisterButtonListener(btnContinue, OnClickContinue);
            PriraDor.UIUtils.RegisterButtonListener(btnReplay, OnClickReplay);            
        }

        if (BattleFight.IsFightOnline && BattleHistoryFight.IsReplay)
        {
            txtMorale.text = "0";
        }
        else if (BattleFight.IsFightOnline && BattleFight.IsPlayHistory)
        {
            txtMorale.text = "" + BattleUtils.enemyInfo.morale;
        }
        else if (BattleFight.IsFightOnline)
        {
            // Example: a loss of 12 morale shows "-12", and zero or less shows "0".
            txtMorale.text = BattleUtils.matchInfo.lostMorale > 0 ? "-" + BattleUtils.matchInfo.lostMorale : "0";
        }
        else
        {
            txtYouLose.gameObject.SetActive(false); txtMorale.gameObject.SetActive(false);
            btnReplay.gameObject.SetActive(false); btnContinue.gameObject.SetActive(false);
            txtInfoTouch.gameObject.SetActive(true);
            transform.FindChild("Icon").gameObject.SetActive(false);
        }
    }

    private void OnClickReplay()
    {
        // IsReplay is set before loading, so when this popup shows again during the replay, the
        // first branch of Show prints 0 morale.
        BattleHistoryFight.IsReplay = true;
        BattleFight.GetInstance.StopAllCoroutines();
        Application.LoadLevel("MainGameScene");
    }

    private void OnClickContinue()
    {
        BattleFight.GetInstance.StopAllCoroutines();
        Application.LoadLevel("BattleScene");
    }
    void Update() {
        if (Input.GetMouseButtonDown(0)) {
            // Online defeats can be left only through the two buttons.
            if (!canTap || BattleFight.IsFightOnline) return;

            Application.LoadLevel("MainGameScene");
        }
    }
}
