using UnityEngine;
using System;
using System.Collections;

namespace UIGame
{
	/// <summary>
	/// Three-star widget shown under a level button of the map. Levels below the highest reached
	/// level show their saved stars; the others stay hidden until the map shows or animates them.
	/// </summary>
	public class StarManager : MonoBehaviour {
		public UISprite[] stars = new UISprite[0];
		public string starSprite = "star";
		public string disableStarSprite = "star_disable";
		// seconds between two stars lighting up
		public float starDelay = 0.3f;

		private int level;

		public void Init(int level, int maxPassLevel)
		{
			this.level = level;
			if (level < maxPassLevel) {
				ShowStar(GameSharePref.GetLevelStar(level));
			} else {
				gameObject.SetActive(false);
			}
		}

		public void ShowDisableAllStar()
		{
			ShowStar(0);
		}

		/// <summary>
		/// Lights the stars one by one, then calls onFinish with this widget's level.
		/// </summary>
		public void StartAnimateStar(int starCount, Action<int> onFinish)
		{
			ShowStar(0);
			StartCoroutine(AnimateStar(starCount, onFinish));
		}

		IEnumerator AnimateStar(int starCount, Action<int> onFinish)
		{
			for (int i = 0; i < starCount && i < stars.Length; i++) {
				yield return new WaitForSeconds(starDelay);
				stars[i].spriteName = starSprite;
			}
			if (onFinish != null) {
				onFinish(level);
			}
		}

		void ShowStar(int starCount)
		{
			gameObject.SetActive(true);
			for (int i = 0; i < stars.Length; i++) {
				stars[i].spriteName = i < starCount ? starSprite : disableStarSprite;
			}
		}
	}
}
