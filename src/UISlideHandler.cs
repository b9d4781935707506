using UnityEngine;

/*
 * This script will broadcast event to AddOn which register the delegate
 * 
 * ISSUE : A component can only have a EventReceriver
 *  Workout: We use a SlideHandler and a Button handler to make UI observable.
 * This class is NGUI wraper. 
 */
    public class UISlideHandler : UIHandler
    {
        private UISlider mSlider;
        /// <summary>
        /// Awake runs before OnEnable, so mSlider is cached and the delegate prepared before
        /// OnEnable adds it.
        /// </summary>
        void Awake()
        {
            mSlider = GetComponent<UISlider>();
            //Except the name of the this slide event is "OnChange", we don't need to follow this name in this case.
            //However, i wanna keep same pattern to show these UIEventage.
            initEventDelegate("OnSliderChangeEvent");
        }
        void OnEnable()
        {
            // Paired with Remove in OnDisable, so each enable adds the delegate once and a
            // disabled handler gets no slider events.
            mSlider.onChange.Add(mNGUIEventDelegate);
        }

        void OnDisable()
        {
            mSlider.onChange.Remove(mNGUIEventDelegate);
        }

        /// <summary>
        /// Sends the slider's current value; does nothing if no screen has registered.
        /// </summary>
        public override void OnSliderChangeEvent()
        {
            if (mSliderDelegate != null)
            {
                mSliderDelegate(gameObject, mSlider.value);
            }
        }
    }
