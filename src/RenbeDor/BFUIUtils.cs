/*
 * Static NGUI helpers. They play every tween of type T on an object forward from the start or in
 * reverse, instantiate a Resources prefab and attach it under the UIRoot, and wrap callbacks in
 * EventDelegate so they can be added to or removed from button, toggle and tween lists.
 */
using UnityEngine;

namespace RenbeDor
{
	public class BFUIUtils
	{
		public static void StartTween<T>(GameObject go) where T:UITweener
		{
			T[] tweens = go.GetComponents<T>();
			
			foreach(T tween in tweens)
			{
				if (tween != null)
				{
		            tween.enabled = true;
					// Resetting before Play makes each show start from the beginning, even after a
					// reverse.
					tween.ResetToBeginning();
					tween.Play();
				}
			}
		}
		
		public static void RevertTween<T>(GameObject go) where T:UITweener
		{		
			T[] tweens = go.GetComponents<T>();
			
			foreach(T tween in tweens)
			{
				if (tween != null)
				{
					tween.enabled = true;
		            tween.PlayReverse();
				}
			}
		}
		
		public static void LoadPrefab<T>(ref T component, string path) where T:MonoBehaviour
		{
			// The path is a Resources path; the result is cast to GameObject, so the prefab must
			// be a GameObject.
			GameObject go = (GameObject)GameObject.Instantiate(Resources.Load(path));
			
			component = go.GetComponent<T>();

            UIRoot root = GameObject.FindObjectOfType<UIRoot>();

            // Without a UIRoot, a UICamera is added to the first Camera found and the object is
            // shrunk to 0.01. Otherwise that camera's culling mask is set to -1, which covers
            // every layer, and the object joins the root at unit scale.
            if (root == null)
            {
                Camera.FindObjectOfType<Camera>().gameObject.AddComponent<UICamera>();
                component.gameObject.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
            }
            else
            {
                Camera.FindObjectOfType<Camera>().cullingMask = -1;
                component.gameObject.transform.parent = root.transform;
                component.gameObject.transform.localScale = Vector3.one;
            }
			
			// The object is returned inactive in both cases; callers activate it when needed.
			component.gameObject.SetActive(false);
		}

        public static void UnRegisterAllButtonListener(UIButton button)
        {
            // This also removes listeners that other code has registered on the same button.
            button.onClick.Clear();
        }
		
		public static void RegisterButtonListener(UIButton button, EventDelegate.Callback listener)
		{
            button.onClick.Add(new EventDelegate(listener));
		}

        public static void RegisterTongleListener(UIToggle tongler, EventDelegate.Callback listener)
        {
            tongler.onChange.Add(new EventDelegate(listener));
        }
		
		public static void UnRegisterButtonListener(UIButton button, EventDelegate.Callback listener)
		{
			// Removal passes a new wrapper around the same callback, not the instance that was
			// added.
			button.onClick.Remove(new  EventDelegate(listener));
		}

		public static void RegisterTweenFinishListener(UITweener tween, EventDelegate.Callback listener)	
		{
			tween.onFinished.Add(new EventDelegate(listener));
		}

		public static void UnRegisterTweenFinishListener(UITweener tween, EventDelegate.Callback listener)	
		{
			tween.onFinished.Remove(new EventDelegate(listener));
		}
	}
}
