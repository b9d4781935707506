/*
 * Provides one dialog for the whole game, loaded on first use and kept across scenes. ShowPopup
 * fills a title and message and shows yes and no buttons wired to the caller's callbacks, while
 * ShowPopupInform shows the text without those buttons; both play an open tween on the popup
 * object. Each button click plays a click sound and calls HidePopup, which reverses the tween, and
 * OnTweenFinish then deactivates the object if the dialog was closing. The flags isHide and
 * isTweening carry this state between the show routines, HidePopup and the tween callback.
 */
using UnityEngine;
using System.Collections;

namespace PriraDor {
    public class PopupSystem : MonoBehaviour {
        public UILabel title;
        public UILabel message;
        public UILabel messageNoButton;
        public UILabel yesBtnText;
        public UILabel noBtnText;
        public UIButton yesButton;
        public UIButton noButton;
        public UIButton closeButton;

        public GameObject popup;
        public GameObject transparent;
        public UITweener[] tweens;

        /// <summary>
        /// True while the dialog is hidden or closing; OnTweenFinish and IsShow read it.
        /// </summary>
        private bool isHide = true;

        private EventDelegate.Callback yesCallback;
        private EventDelegate.Callback noCallback;        

        public UIScrollView scrollView;
        public UIScrollView scrollViewNoButton;

        /// <summary>
        /// Set when an open or close tween starts and cleared only by OnTweenFinish; the show
        /// routines read it to decide whether to wait briefly.
        /// </summary>
        private bool isTweening;

        private bool isShow;

        private static PopupSystem mInstance;

        public static PopupSystem Instance {
            get {
                if (mInstance == null) {
                    // LoadUIPrefab fills mInstance through the ref parameter, and
                    // DontDestroyOnLoad then keeps the dialog alive across scene loads.
                    UIUtils.LoadUIPrefab(ref mInstance, "PopupSystem", false, true);
                    DontDestroyOnLoad(mInstance.gameObject);
                }
                return mInstance;
            }
        }



        void OnEnable() {
            // The loop exits after the first element, so only tweens[0] reports its finish; an
            // empty array registers nothing.
            foreach (UITweener tween in tweens) {
                UIUtils.RegisterTweenFinishListener(tween, OnTweenFinish);
                break;
            }

            // These built-in handlers sit beside any caller callbacks added later, so a click runs
            // both.
            UIUtils.RegisterButtonListener(yesButton, OnYesClick);
            UIUtils.RegisterButtonListener(noButton, OnNoClick);
            UIUtils.RegisterButtonListener(closeButton, OnCloseClick);
        }


        void OnDisable() {
            foreach (UITweener tween in tweens) {
                UIUtils.UnRegisterTweenFinishListener(tween, OnTweenFinish);
                break;
            }

            UIUtils.UnRegisterButtonListener(yesButton, OnYesClick);
            UIUtils.UnRegisterButtonListener(noButton, OnNoClick);
            UIUtils.UnRegisterButtonListener(closeButton, OnCloseClick);

            // Caller callbacks are dropped on disable, so a dialog closed by its tween starts its
            // next show with none attached.
            if (yesCallback != null) {
                UIUtils.UnRegisterButtonListener(yesButton, yesCallback);
                yesCallback = null;
            }

            if (noCallback != null) {
                UIUtils.UnRegisterButtonListener(noButton, noCallback);
                noCallback = null;
            }
        }


        public void ShowPopup(string title, string msg, string yesText, string noText, EventDelegate.Callback yesClickListener, EventDelegate.Callback noClickListener) {
            // Sets custom button captions and then continues as the four-argument overload; the
            // other show methods leave the captions as they were.
            yesBtnText.text = yesText;
            noBtnText.text = noText;
            ShowPopup(title, msg, yesClickListener, noClickListener);
        }

        public void ShowPopup(string title, string msg, EventDelegate.Callback yesClickListener, EventDelegate.Callback noClickListener) {
            SoundManager.Instance.playSfx("popup_show");

            gameObject.SetActive(true);
            transparent.SetActive(true);
            // Cleared at once, so a close tween that ends while ShowPopupRoutine waits does not
            // deactivate the dialog.
            isHide = false;

            // The rest runs in a coroutine, which is why the object is activated first: a
            // coroutine cannot start on an inactive object.
            StartCoroutine(ShowPopupRoutine(title, msg, yesClickListener, noClickListener));            
        }

        IEnumerator ShowPopupRoutine(string title, string msg, EventDelegate.Callback yesClickListener, EventDelegate.Callback noClickListener) {

            // A running tween causes a single 0.1 s wait, and the routine then continues whether
            // or not that tween has ended.
            if (isTweening) {
                yield return new WaitForSeconds(0.1f);
            }

            // The previous caller's callbacks are removed before the new ones are added, so the
            // earlier action no longer fires.
            if (yesCallback != null) {
                UIUtils.UnRegisterButtonListener(yesButton, yesCallback);
            }

            if (noCallback != null) {
                UIUtils.UnRegisterButtonListener(noButton, noCallback);
            }

            UIUtils.RegisterButtonListener(yesButton, yesClickListener);
            UIUtils.RegisterButtonListener(noButton, noClickListener);

            yesCallback = yesClickListener;
            noCallback = noClickListener;

            yesButton.gameObject.SetActive(true);
            noButton.gameObject.SetActive(true);

            scrollViewNoButton.gameObject.SetActive(false);
            scrollView.gameObject.SetActive(true);

            this.title.text = title;
            message.text = msg;

            messageNoButton.text = msg;
            isHide = false;
            // Only OnTweenFinish on tweens[0] clears this flag again.
            isTweening = true;
            UIUtils.StartTween<UITweener>(popup);

            yield return null;
        }


        public void ShowPopupInform(string title, string msg) {
            SoundManager.Instance.playSfx("popup_show");

            gameObject.SetActive(true);
            transparent.SetActive(true);
            isHide = false;

            StartCoroutine(ShowPopupInformRoutine(title, msg));                
        }

        IEnumerator ShowPopupInformRoutine(string title, string msg) {
            if (isTweening) {
                yield return new WaitForSeconds(0.1f);
            }
            isHide = false;

            this.title.text = title;
            message.text = msg;

            messageNoButton.text = msg;

            // With both buttons hidden, the inform dialog has no yes or no action; closeButton is
            // left as it was and still calls HidePopup.
            yesButton.gameObject.SetActive(false);
            noButton.gameObject.SetActive(false);

            scrollViewNoButton.gameObject.SetActive(true);
            scrollView.gameObject.SetActive(false);

            isTweening = true;
            UIUtils.StartTween<UITweener>(popup);

            yield return null;
        }

        public void ShowQuitGamePopup() {
            // The yes button runs OnQuitYesConfirm, which quits the application; the no callback
            // passed in is null.
            ShowPopup(Language.INFORM_TITLE, Language.QUIT_MESSAGE, OnQuitYesConfirm, null);
        }

        public void HidePopup() {
            isHide = true;
            // Plays the open tween in reverse. Because isHide is set first, OnTweenFinish
            // deactivates the object when the tween ends.
            UIUtils.RevertTween<UITweener>(popup);
            isTweening = true;
        }

        void OnTweenFinish() {
            // After an open tween the backdrop stays on. After a close tween the object is
            // deactivated, which triggers OnDisable and its listener cleanup.
            if (isHide) {
                gameObject.SetActive(false);
            } else {
                transparent.SetActive(true);
            }

            isTweening = false;
        }

        void OnYesClick() {
            SoundManager.Instance.playSfx("click1");
            HidePopup();
        }

        void OnNoClick() {
            SoundManager.Instance.playSfx("click1");
            HidePopup();
        }

        void OnCloseClick() {
            SoundManager.Instance.playSfx("click1");
            HidePopup();
        }

        void OnQuitNoConfirm() {
            SoundManager.Instance.playSfx("click1");
            HidePopup();
        }

        void OnQuitYesConfirm() {
            SoundManager.Instance.playSfx("click1");
            // Quits at once without hiding the dialog.
            Application.Quit();
        }

        public bool IsShow() {
            // Reports shown from a show until HidePopup is called, even while the close tween is
            // still running.
            return !isHide;
        }
    }
}
