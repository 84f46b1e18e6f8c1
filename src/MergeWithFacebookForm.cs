using UnityEngine;

/// <summary>
/// Standalone builds show the Steam ID, and other platforms show the last stored email.
/// </summary>
public class MergeWithFacebookForm : MonoBehaviour
{
    public GameObject GUIController;
	public UILabel emailLable;
	
	// Use this for initialization
	void OnEnable()
	{		
		string lastEmail = PlayerPrefsExt.GetString("email");
		
		if (Platform.IsStandalone())
		{
			emailLable.text = string.Format(Localization.Localize("merge_with_steam_label"), SteamManager.WebApi.SteamID);
		}
		else
		{
        	emailLable.text = Localization.Localize("social_email") + " " + lastEmail;
		}
		
		// Added on enable and removed in OnDisable, so USER_LOGGED_IN opens the AccountMergedError
		// popup only while this form is enabled.
		EventBus.AddListener(EventBus.USER_LOGGED_IN, OnAccountMerged);
	}
	
	void OnDisable()
	{
		EventBus.RemoveListener(EventBus.USER_LOGGED_IN, OnAccountMerged);
	}
	private void OnApplicationFocus(bool state)
	{
		// Runs every time the application regains focus, so each return to the app sends another
		// merge request.
		if (state)
		{
			NetworkController.Instance.MergeWithFacebook();
		}
	}
	public void SM_OnSubmit()
	{		
	}
	
	bool ValidateFields()
	{
		return true;
	}
	
	private void ReloadTwitterUser()
	{
		NetworkController.Instance.ReloadTwitterUser();
	}
	
	void OnAccountMerged()
	{
        GameObject newPopUp = GameObject.Instantiate((ResourcesHelper.Load("AccountMergedError", typeof (GameObject)) as GameObject)) as GameObject;
        PopupStack.Instance.ShowPopup(newPopUp);		
	}
}
