/*
 * Shows the account the player is merging from: the Steam ID on standalone builds, otherwise the
 * last stored email. While the form is enabled, each user-logged-in event opens an account-merged
 * error popup.
 */
using UnityEngine;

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
			emailLable.text = string.Format(Localization.Localize("merge_with_steam_label"), Steamworks.SteamUser.GetSteamID());
		}
		else
		{
        	emailLable.text = Localization.Localize("social_email") + " " + lastEmail;
		}
		
		EventBus.AddListener(EventBus.USER_LOGGED_IN, OnAccountMerged);
	}
	
	void OnDisable()
	{
		EventBus.RemoveListener(EventBus.USER_LOGGED_IN, OnAccountMerged);
	}
	private void OnApplicationFocus(bool state)
	{
		if (state)
		{
			// Each time the application regains focus, this reconnects using the userID and
			// access_token kept in PlayerPrefsExt, with no callback.
			NetworkController.Instance.Connect(PlayerPrefsExt.GetString("userID"), PlayerPrefsExt.GetString("access_token"), null);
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
		NetworkController.Instance.UpdatePreferences();
	}
	
	void OnAccountMerged()
	{
        GameObject newPopUp = GameObject.Instantiate((ResourcesHelper.Load("AccountMergedError", typeof (GameObject)) as GameObject)) as GameObject;
        PopupStack.Instance.AddPopUp(newPopUp);		
	}
}
