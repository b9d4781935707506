using UnityEngine;

/// <summary>
/// Simple example script of how a language selection screen can be implemented.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Language Selection")]
[RequireComponent(typeof(UIPopupList))]
public class LanguageSelection : MonoBehaviour
{
	UIPopupList mList;

	void Start ()
	{
		mList = GetComponent<UIPopupList>();

		// When no languages are known, the popup keeps the items it already has.
		if (Localization.knownLanguages != null)
		{
			mList.items.Clear();
			for (int i = 0, imax = Localization.knownLanguages.Length; i < imax; ++i)
			{
				mList.items.Add(Localization.knownLanguages[i]);
			}
			// Selects the active language so the popup opens on it.
			mList.value = Localization.language;
		}
		EventDelegate.Add(mList.onChange, OnChange);
	}

	void OnChange ()
	{
		// current is the popup list that raised this change.
		Localization.language = UIPopupList.current.value;
	}
}
