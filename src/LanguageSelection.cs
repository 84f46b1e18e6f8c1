using UnityEngine;

/// <summary>
/// This simple script, when added to a button with a UIPopupList, will allow you to change the game's language at runtime.
/// </summary>

[RequireComponent(typeof(UIPopupList))]
[AddComponentMenu("NGUI/Interaction/Language Selection")]
public class LanguageSelection : MonoBehaviour
{
	UIPopupList mList;

	void Start ()
	{
		mList = GetComponent<UIPopupList>();

		// Add a list of languages to the list
		if (Localization.instance != null && Localization.instance.languages != null && Localization.instance.languages.Length > 0)
		{
			mList.items.Clear();

			for (int i = 0, imax = Localization.instance.languages.Length; i < imax; ++i)
			{
				TextAsset asset = Localization.instance.languages[i];
				// Null language assets are skipped, so the list can be shorter than the languages
				// array.
				if (asset != null) mList.items.Add(asset.name);
			}

			// Selects the active language before the change callback is added, so this does not
			// trigger OnChange.
			mList.value = Localization.instance.currentLanguage;
		}

		// Set the callback to get notified when the user changes the selection
		EventDelegate.Add(mList.onChange, OnChange);

	}

	void OnChange ()
	{
		if (Localization.instance != null)
			Localization.instance.currentLanguage = UIPopupList.current.value;
	}
}
