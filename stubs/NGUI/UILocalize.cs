// Stand-in for NGUI's UILocalize: sets the label on its object to the localized text of its key (the label's own text
// when no key is given) on start and when asked.
using UnityEngine;

public class UILocalize : MonoBehaviour
{
	public string key;

	void Start () { Localize(); }

	public void Localize ()
	{
		UILabel lbl = GetComponent<UILabel>();
		if (string.IsNullOrEmpty(key) && lbl != null) key = lbl.text;
		if (lbl != null && !string.IsNullOrEmpty(key)) lbl.text = Localization.Localize(key);
	}
}
