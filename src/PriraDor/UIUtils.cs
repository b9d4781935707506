using UnityEngine;

namespace PriraDor
{
	/// <summary>
	/// NGUI helpers of the SDK. The button, tween and listener helpers are RenbeDor.BFUIUtils'
	/// (inherited); this class adds the prefab loaders. The global UIUtils derives from this one,
	/// so every caller reaches the same code.
	/// </summary>
	public class UIUtils : RenbeDor.BFUIUtils
	{
		/// <summary>
		/// Instantiates a prefab from Resources; underUIRoot parents it under the NGUI root when
		/// one exists. The copy is left active or inactive as asked.
		/// </summary>
		public static GameObject LoadPrefab(string path, bool active, bool underUIRoot = false)
		{
			GameObject go = (GameObject)GameObject.Instantiate(Resources.Load(path));

			if (underUIRoot)
			{
				UIRoot root = GameObject.FindObjectOfType<UIRoot>();

				if (root != null)
				{
					go.transform.parent = root.transform;
					go.transform.localScale = Vector3.one;
				}
			}

			go.SetActive(active);

			return go;
		}

		public static void LoadPrefab<T>(ref T component, string path, bool active, bool underUIRoot) where T:MonoBehaviour
		{
			component = LoadPrefab(path, active, underUIRoot).GetComponent<T>();
		}

		public static void LoadUIPrefab<T>(ref T component, string path, bool active, bool underUIRoot) where T:MonoBehaviour
		{
			LoadPrefab<T>(ref component, path, active, underUIRoot);
		}
	}
}
