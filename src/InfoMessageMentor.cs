using UnityEngine;

/// <summary>
/// The mentor's one-page message popup: a text, a picture and, when one is given, a title. Its
/// continue button runs the callback that came with the message; closing it is left to the
/// Popup's onCancel.
/// </summary>
public class InfoMessageMentor : MonoBehaviour
{
	public UILabel title;

	public UILabel message;

	public UISprite picture;

	private Callback continueListener;

	/// <summary>
	/// The texts are localization keys. A null or empty title key hides the title.
	/// </summary>
	public void FillMessage(string messageKey, string spriteName, string titleKey, Callback listener)
	{
		message.text = Localization.Localize(messageKey);
		picture.spriteName = spriteName;
		if (title != null)
		{
			bool hasTitle = !string.IsNullOrEmpty(titleKey);
			title.gameObject.SetActive(hasTitle);
			if (hasTitle)
			{
				title.text = Localization.Localize(titleKey);
			}
		}
		continueListener = listener;
	}

	private void SM_Continue()
	{
		if (continueListener != null)
		{
			continueListener();
		}
	}
}
