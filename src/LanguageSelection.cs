using UnityEngine;

/// <summary>
/// This script populates the attached UIPopupList with a list of all known languages.
/// IMPORTANT: Before this script's Start() function there should be no other place in code
/// that would access UILocalize.language, and certainly no code that would set it.
/// This script must be able to catch the localization code in its uninitialized state.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Language Selection")]
[RequireComponent(typeof(UIPopupList))]
public class LanguageSelection : MonoBehaviour
{
	UIPopupList mList;

	void Start ()
	{
		mList = GetComponent<UIPopupList>();

		// When null, the list keeps its inspector items but still gets the change listener.
		if (Localization.knownLanguages != null)
		{
			mList.items.Clear();
			for (int i = 0, imax = Localization.knownLanguages.Length; i < imax; ++i) mList.items.Add(Localization.knownLanguages[i]);
			mList.value = Localization.language;
		}
		// Added after value is set, so the initial assignment doesn't write back to
		// Localization.language.
		EventDelegate.Add(mList.onChange, OnChange);
	}

	/// <summary>
	/// Language selection has changed.
	/// </summary>

	void OnChange () { Localization.language = UIPopupList.current.value; }
}
