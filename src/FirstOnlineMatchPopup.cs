/*
 * Publishes the most recently awakened popup as a static Instance and lets callers set its Popup
 * cancel callback; the blitz event closes the top popup before showing the blitz screen.
 */
using UnityEngine;

public class FirstOnlineMatchPopup : MonoBehaviour
{
	static FirstOnlineMatchPopup _instance;

	public static FirstOnlineMatchPopup Instance
	{
		get { return _instance; }
	}

	public Callback OnCancel
	{
		set
		{
			// A null value is ignored, so any earlier callback stays in place.
			if (value != null)
			{
				gameObject.GetComponent<Popup>().onCancel = value;
			}
		}
	}

	void Awake()
	{
		_instance = this;
	}

	public void OnShowBlitzEvent()
	{
		PopupStack.Instance.ClosePopUp();
		GUIController.Instance.SM_ShowBlitz();
	}
}
