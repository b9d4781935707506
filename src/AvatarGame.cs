/*
 * Drives one player card, either the local player or the enemy depending on IsEnemy. The card
 * fills its labels from BattleUtils, spins the avatar grid with a looping tween and a repeating
 * "spin" sound while waiting, then settles the grid once data or a picture arrives. BoardManager
 * calls SetData after a match is found, DataNotFound when none is found, and ResetFind before a
 * new search. Update starts the picture download once a URL is known, and DownloadImage stops the
 * spin when it finishes.
 */
using UnityEngine;
using System.Collections;

public class AvatarGame : MonoBehaviour {
    public Transform uiGrid;
    public UISprite avatarMain;
    public UILabel txtUserName;
    public UILabel txtLevel;
    public UILabel txtPower;
    public UILabel txtMorale;
    public UILabel txtCoins;
    public bool IsEnemy;
    public UITexture UserAvatar;
    public UISprite notFoundSprite;

    /// <summary>
    /// Set once an avatar URL exists; together with avatarDownloaded it lets Update start exactly
    /// one download per URL.
    /// </summary>
    private bool haveData;
    private Transform trans;
    private string avatarUrl;
    private bool avatarDownloaded;
    private Vector3 posUIGrid;

    void Awake() {
        trans = transform;
        // The enemy card is left blank here because its data only comes later through SetData.
        if (!IsEnemy) {
            txtUserName.text = BattleUtils.userInfo.name;
            txtLevel.text = BattleUtils.userInfo.onlineLevel.ToString();
            txtPower.text = BattleUtils.userInfo.power.ToString();
            txtMorale.text = BattleUtils.userInfo.morale.ToString();
            txtCoins.text = GameSharePref.GetCurrentCoins().ToString();
        }
    }

    void Start() {
        if (!IsEnemy) {
            if (!string.IsNullOrEmpty(BattleUtils.userInfo.fbId)) {
                avatarUrl = "https://graph.facebook.com/" + BattleUtils.userInfo.fbId + "/picture?type=large";
                haveData = true;
            }
        } else {
            // The enemy card begins in the searching state, with its grid looping upward and its
            // labels cleared.
            StartFind();
            notFoundSprite.spriteName = "AVATA_ONG GIA";
        }
        // Spins while the enemy is searched or an avatar downloads.
        if (IsEnemy || haveData)
            StartCoroutine("SpinSound");
    }

    /// <summary>
    /// Plays the spin effect every half second until it is stopped by name.
    /// </summary>
    IEnumerator SpinSound() {
        while (true) {
            yield return new WaitForSeconds(0.5f);
            PriraDor.SoundManager.Instance.playSfx("spin");
        }
    }

    public void DataNotFound() {
        StopCoroutine("SpinSound");
        LeanTween.cancel(uiGrid.gameObject);
        notFoundSprite.spriteName = "AVATA_NOTFOUND";
        // The grid eases back to y = 234, the resting position that StartFind and ResetFind also
        // reset to, now showing the not-found sprite.
        LeanTween.moveLocalY(uiGrid.gameObject, 234f, 1f).setEase(LeanTweenType.easeSpring);
    }

    public void SetData() {
        if (IsEnemy) {
            // An enemy without fbId has no picture to fetch, so the spin ends here; otherwise
            // resetting avatarDownloaded makes Update fetch the new URL.
            if (string.IsNullOrEmpty(BattleUtils.enemyInfo.fbId)) {
                LeanTween.cancel(uiGrid.gameObject);
                LeanTween.moveLocalY(uiGrid.gameObject, 234f, 1f).setEase(LeanTweenType.easeSpring);
                StopCoroutine("SpinSound");
            } else {
                avatarUrl = "https://graph.facebook.com/" + BattleUtils.enemyInfo.fbId + "/picture?type=large";
                haveData = true;
                avatarDownloaded = false;
            }
        }

        if (IsEnemy) {
            txtUserName.text = BattleUtils.enemyInfo.name;
            txtLevel.text = BattleUtils.enemyInfo.onlineLevel.ToString();
            txtPower.text = BattleUtils.enemyInfo.power.ToString();
            txtMorale.text = BattleUtils.enemyInfo.morale.ToString();
            txtCoins.text = BattleUtils.enemyInfo.coins.ToString();
        } else {
            txtUserName.text = BattleUtils.userInfo.name;
            txtLevel.text = BattleUtils.userInfo.onlineLevel.ToString();
            txtPower.text = BattleUtils.userInfo.power.ToString();
            txtMorale.text = BattleUtils.userInfo.morale.ToString();
            txtCoins.text = GameSharePref.GetCurrentCoins().ToString();
        }
    }

    void Update() {
        // Each time a URL is set, this starts one download in the next frame, because the flag is
        // flipped before the coroutine starts.
        if (!avatarDownloaded && haveData) {
            avatarDownloaded = true;
            Debug.Log(avatarUrl);
            StartCoroutine(DownloadImage(UserAvatar, avatarUrl));
        }
    }

    public IEnumerator DownloadImage(UITexture attachTexture, string url) {
        WWW www = new WWW(url);
        // Polls once per frame until the request completes.
        while (!www.isDone) {
            yield return null;
        }
        // The picture is applied only to an empty slot, and only then does the grid ease to y = 0
        // and the spin stop; ResetFind clears the slot so the next match can load.
        if (attachTexture.mainTexture == null) {
            try {
                Texture2D texture = www.texture;
                Shader shader = Shader.Find("Unlit/Transparent Colored");
                if (shader != null && texture != null) {
                    attachTexture.mainTexture = texture;
                }
                LeanTween.cancel(uiGrid.gameObject);
                LeanTween.moveLocalY(uiGrid.gameObject, 0f, 1f).setEase(LeanTweenType.easeSpring);
                StopCoroutine("SpinSound");
            } catch {
            }
        }
        www.Dispose();
    }

    public void ResetFind() {
        if (uiGrid != null) {
            uiGrid.localPosition = new Vector3(0f, 234f, 0f);
            LeanTween.cancel(uiGrid.gameObject);
            // The grid loops from 234 to 936 every half second, which is the spinning effect shown
            // while a match is searched.
            LeanTween.moveLocalY(uiGrid.gameObject, 936f, 0.5f).setLoopClamp();
        }
        txtUserName.text = string.Empty;
        txtLevel.text = string.Empty;
        txtPower.text = string.Empty;
        txtMorale.text = string.Empty;
        txtCoins.text = string.Empty;
        // Unlike StartFind, this clears the old picture so that DownloadImage will accept the next
        // one.
        UserAvatar.mainTexture = null;
    }

    public void StartFind() {
        if (uiGrid != null) {
            LeanTween.cancel(uiGrid.gameObject);
            uiGrid.localPosition = new Vector3(0f, 234f, 0f);
            LeanTween.moveLocalY(uiGrid.gameObject, 936f, 0.5f).setLoopClamp();
        }
        txtUserName.text = string.Empty;
        txtLevel.text = string.Empty;
        txtPower.text = string.Empty;
        txtMorale.text = string.Empty;
        txtCoins.text = string.Empty;
    }

    void OnClick() {
        if (!IsEnemy) {
            PopupBattleAccInformation.IsEnemy = false;
            // The static IsEnemy flag tells the popup whose account the requested info belongs to.
            RenbeDor.ConnectionManager.Instance.Send(new CSEAccountInforReq(BattleUtils.userInfo.userId));
        } else {
            PopupBattleAccInformation.IsEnemy = true;
            RenbeDor.ConnectionManager.Instance.Send(new CSEAccountInforReq(BattleUtils.enemyInfo.userId));
        }
    }

    public void UpdateCoin() {
        txtCoins.text = GameSharePref.GetCurrentCoins().ToString();
    }
}
