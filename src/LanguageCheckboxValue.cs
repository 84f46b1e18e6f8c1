/*
 * Announces this toggle's language when the toggle turns on; turning it off announces nothing.
 */
using UnityEngine;

public class LanguageCheckboxValue : MonoBehaviour {
	public string language;

	void OnEnable () {
		UIToggle checkbox = GetComponent<UIToggle>();
	}

	void SM_OnActivate (bool value) {
		if (language != null)
			if (value) Events.OnLanguageChanged.Call(language);
	}
}
