using UnityEngine;
/*
 * Followed the delegate pattern
 * This script will broadcast event to AddOn which register the delegate
 * ISSUE : A component can only have a EventReceriver
 *  Workout: We use a SlideHandler and a Button handler to make UI observable.
 * This class is NGUI wraper. 
 */
    public class UITabHandler : UIHandler
    {
        UIToggle tab; 
        /// <summary>
        /// tab must be set here because OnEnable, which runs after Awake, adds to its onChange.
        /// </summary>
        void Awake()
        {
            initEventDelegate("OnTabChangeEvent");
            tab = GetComponent<UIToggle>();
        }
        void OnEnable()
        {
            tab.onChange.Add(mNGUIEventDelegate);
        }

        void OnDisable()
        {
            tab.onChange.Remove(mNGUIEventDelegate);
        }

        /// <summary>
        /// Passes only the GameObject; receivers read the toggle state themselves.
        /// </summary>
        public override void OnTabChangeEvent()
        {
            if (mTabDelegate != null)
            {
                mTabDelegate(gameObject);
            }
        }
    }
