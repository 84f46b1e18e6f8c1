/*
 * Controls the main menu screen. On enable it listens for A/B-test messages, snaps the settings
 * and menu popups back, and may push a first-online-match popup onto the popup stack.
 * ShowReloadPopup decides from stored preferences whether that popup appears. isNeedShowPopup
 * limits the version-1 popup to once per Awake or per OnUpdateABTest message.
 */
using UnityEngine;

public class MainMenuForm : MonoBehaviour
{
	public SlidingPopup settings;
	public SlidingPopup menu;
	public GameObject FirstOnlineMatchPopup;
	
	bool isNeedShowPopup;
	
	/// <summary>
	/// Each callback is created once and reused, so every popup gets the same delegate instance for
	/// onCancel.
	/// </summary>
	static Callback cbOnCancelReload; 
	static Callback cbOnCancelContinue;

	#region Unity methods
	
	void Awake()
	{
		isNeedShowPopup = true;
	}

	public void OnEnable()
	{
		Messenger.AddListener("OnChangeGroupABTest", new Callback(ShowReloadPopup));
		Messenger.AddListener("OnUpdateABTest", new Callback(HandleOnUpdateABTest));
		settings.ShowBackImmediately();
		menu.ShowBackImmediately();
		ShowReloadPopup();
		
		Messenger.Broadcast("MainMenuShown");
	}
	
	public void OnDisable()
	{
		Messenger.Broadcast("MainMenuHidden");
		// A new Callback over the same instance method compares equal to the one added in
		// OnEnable, so the matching listener is removed.
		Messenger.RemoveListener("OnUpdateABTest", new Callback(HandleOnUpdateABTest));
		Messenger.RemoveListener("OnChangeGroupABTest", new Callback(ShowReloadPopup));
	}

	#endregion

	#region public methods

	public void HandleOnUpdateABTest()
	{
		isNeedShowPopup = true;
	}
	
	private void ShowMenuIfCurrentPopupNull()
	{
		if (SlidingPopup.IsAnyPopupOpened == false && menu.isOpened == false)
			menu.OpenPopup();
	}

	public void ShowReloadPopup()
	{
		// Nothing is shown unless the player is authenticated and the stored A/B-test flag is
		// nonzero.
		if (NetworkController.IsAuthenticated == false || PlayerPrefsExt.GetInt(PlayerPrefsExt.AB_TEST_ENABLED) == 0)
			return;
		
		int activeVersion = PlayerPrefsExt.GetInt(PlayerPrefsExt.ACTIVE_VERSION);
		
		// The popup needs a positive active version and a first-online-match value below 1. When
		// that key is absent GetInt returns 1, so no popup appears.
		if (activeVersion > 0 && PlayerPrefsExt.GetInt(PlayerPrefsExt.FIRST_ONLINE_MATCH_WITH_A_B_TEST, 1) < 1)
		{
			// Version 2 shows the popup on every call, with no isNeedShowPopup check.
			if (activeVersion == 2)
			{
				GameObject go = (GameObject)Instantiate(FirstOnlineMatchPopup);
				PopupStack.Instance.AddPopUp(go);
				
				KontagentEventTracker.Instance.Track(KontagentEventTracker.TrackingType.AB_TEST_1, new object[]{KontagentEventTracker.AB_TEST_1_GROUP_1, string.Empty});
				
				Popup popup = go.GetComponent<Popup>();
				if (cbOnCancelReload == null)
				{
					cbOnCancelReload = new Callback(CbOk_Restart);
				}
				
				popup.onCancel = cbOnCancelReload;

				return;
			}
			
			if (activeVersion == 1 && isNeedShowPopup)
			{
				GameObject go = (GameObject)Instantiate(FirstOnlineMatchPopup);
				PopupStack.Instance.AddPopUp(go);
				isNeedShowPopup = false;
				
				KontagentEventTracker.Instance.Track(KontagentEventTracker.TrackingType.AB_TEST_1, new object[]{KontagentEventTracker.AB_TEST_1_GROUP_1, string.Empty});
				
				Popup popup = go.GetComponent<Popup>();
				if (cbOnCancelContinue == null)
				{
					cbOnCancelContinue = new Callback(CbCancel_Restart);
				}
				
				popup.onCancel = cbOnCancelContinue;
			}
		}
	}

#endregion

#region Simple Menu Buttons methods

	public void SM_ShowSettings()
	{
		settings.OpenPopup();
	}
	
	public void SM_ShowMenu()
	{
		menu.OpenPopup();
	}

#endregion

	#region Static methods
	
	/// <summary>
	/// Both cancel handlers close the top popup and log group 2, while showing the popup logged
	/// group 1.
	/// </summary>
	private static void CbOk_Restart()
	{
		PopupStack.Instance.ClosePopUp();
		KontagentEventTracker.Instance.Track(KontagentEventTracker.TrackingType.AB_TEST_1, new object[]{KontagentEventTracker.AB_TEST_1_GROUP_2, string.Empty});
	}
	
	private static void CbCancel_Restart()
	{
		PopupStack.Instance.ClosePopUp();
		KontagentEventTracker.Instance.Track(KontagentEventTracker.TrackingType.AB_TEST_1, new object[]{KontagentEventTracker.AB_TEST_1_GROUP_2, string.Empty});
	}

	#endregion
}
