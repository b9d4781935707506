/*
 * A popup kept as a single instance, built from the BFPopupSystem prefab and kept across scene
 * loads. ShowPopup activates it, fills in the title and message, and either binds the caller's yes
 * and no callbacks to visible buttons or hides both buttons. It then plays the popup tweens
 * forward. HidePopup plays them in reverse, and when the tween finishes, isHide decides whether
 * the object is deactivated or the transparent backdrop is shown. The yes, no and close buttons
 * all hide the popup.
 */
using UnityEngine;

namespace RenbeDor
{
	public class BFPopupSystem : MonoBehaviour
	{
		public UILabel title;
		public UILabel message;
		public UILabel yesBtnText;
		public UILabel noBtnText;
		public UIButton yesButton;
		public UIButton noButton;
		public UIButton closeButton;
		public GameObject popup = null;
		public GameObject transparent = null;
		public UITweener[] tweens;
        /// <summary>
        /// Records the direction of the last tween so OnTweenFinish knows whether the popup opened
        /// or closed.
        /// </summary>
        bool isHide = false;

        public UIPanel svPanel;

		EventDelegate.Callback yesCallback;
		EventDelegate.Callback noCallback;

		private static BFPopupSystem mInstance;

		public static BFPopupSystem Instance
		{
			get
			{
				if (mInstance == null)
				{
					// LoadPrefab leaves the object inactive; ShowPopup activates it.
					BFUIUtils.LoadPrefab<BFPopupSystem>(ref mInstance, "BFPopupSystem");
					
					DontDestroyOnLoad(mInstance.gameObject);
				}
				
				return mInstance;
			}
		}
		
		void OnEnable()
		{
			// The break registers the finish listener on the first tween only, so OnTweenFinish
			// runs once per play. An empty array registers nothing.
			foreach(var tween in tweens)
			{
				BFUIUtils.RegisterTweenFinishListener(tween, OnTweenFinish);
				break;
			}

			BFUIUtils.RegisterButtonListener(yesButton, OnYesClick);
			BFUIUtils.RegisterButtonListener(noButton, OnNoClick);
			BFUIUtils.RegisterButtonListener(closeButton, OnCloseClick);
		}
		
		void OnDisable()
		{
			foreach(var tween in tweens)
			{
				BFUIUtils.UnRegisterTweenFinishListener(tween, OnTweenFinish);
				break;
			}

			BFUIUtils.UnRegisterButtonListener(yesButton, OnYesClick);
			BFUIUtils.UnRegisterButtonListener(noButton, OnNoClick);
			BFUIUtils.UnRegisterButtonListener(closeButton, OnCloseClick);
			
			// The caller's callbacks are removed as well, so they do not stay attached across a
			// disable.
			if(yesCallback != null)
			{
				BFUIUtils.UnRegisterButtonListener(yesButton, yesCallback);
			}
			
			if(noCallback != null)
			{
				BFUIUtils.UnRegisterButtonListener(noButton, noCallback);
			}
		}
		
		public void ShowPopup(string title, string msg, string yesText, string noText, EventDelegate.Callback yesClickListener, EventDelegate.Callback noClickListener)
		{
			yesBtnText.text = yesText;

			noBtnText.text = noText;

			// Only the button labels differ from the four-argument overload.
			ShowPopup(title, msg, yesClickListener, noClickListener);
		}
		
		public void ShowPopup(string title, string msg, EventDelegate.Callback yesClickListener, EventDelegate.Callback noClickListener)
		{
            // Activating first runs OnEnable when the object was inactive, so the popup's own hide
            // listeners come before the caller's in each button's list.
            this.gameObject.SetActive(true);
            isHide = false;

			// The previous caller's listeners are removed first, so only the latest ones fire.
			if(yesCallback != null)
			{
				BFUIUtils.UnRegisterButtonListener(yesButton, yesCallback);
			}

			if(noCallback != null)
			{
				BFUIUtils.UnRegisterButtonListener(noButton, noCallback);
			}

			yesCallback = yesClickListener;
			noCallback = noClickListener;

			// A click therefore runs HidePopup and then the caller's callback.
			BFUIUtils.RegisterButtonListener(yesButton, yesClickListener);
			BFUIUtils.RegisterButtonListener(noButton, noClickListener);

            yesButton.gameObject.SetActive(true);
            noButton.gameObject.SetActive(true);

            // The panel that clips the message is 84 high when the buttons are visible and 135
            // high when they are hidden.
            svPanel.baseClipRegion = new Vector4(0, 0, 408, 84);

			this.title.text = title;
			this.message.text = msg;

            BFUIUtils.StartTween<UITweener>(popup);
		}

		/// <summary>
		/// This overload shows only the message; the close button is the only way to dismiss it.
		/// </summary>
		public void ShowPopup(string title, string msg)
		{
            this.gameObject.SetActive(true);
            isHide = false;

			this.title.text = title;
			this.message.text = msg;

            yesButton.gameObject.SetActive(false);
            noButton.gameObject.SetActive(false);

			svPanel.baseClipRegion = new Vector4(0, 0, 408, 135);

            BFUIUtils.StartTween<UITweener>(popup);
		}

        public void ShowQuitGamePopup()
        {
        }
		
		public void HidePopup()
		{
            isHide = true;
            // isHide is set before the reverse starts, so the finish handler deactivates the
            // popup.
            BFUIUtils.RevertTween<UITweener>(popup);
		}

		private void OnTweenFinish()
		{
            if (isHide)
            {
                this.gameObject.SetActive(false);
                transparent.SetActive(false);
            }
            else
            {
                // The backdrop appears only after the opening tween completes.
                transparent.SetActive(true);
            }
		}

		private void OnYesClick()
		{
			HidePopup();
		}

		private void OnNoClick()
		{
			HidePopup();
		}

		private void OnCloseClick()
		{
			HidePopup();
		}
		
		private void OnQuitNoConfirm()
		{
			HidePopup();
		}
		
		private void OnQuitYesConfirm()
		{
            Application.Quit();
		}
	}
}
