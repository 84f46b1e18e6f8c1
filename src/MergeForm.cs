/*
 * Merge login form. On enable it shows the Steam or Facebook name and listens for OnNoEnoughMoney;
 * on disable it clears both inputs and stops listening. SM_OnSubmit passes the form itself to
 * NetworkController.Login.
 */
using System;
using UnityEngine;

public class MergeForm : MonoBehaviour
{
    public GameObject GUIController;

    public UILabel facebookName;
	public UIInput Email;
	public UIInput Password;

    public int maxUsernameLength = 35;

	public string email
	{
		// The getters read the UIInput directly, while the setters do nothing when the field is
		// unset.
		get 
		{
			return Email.value;
		}
		set
		{
			if (Email != null)
			{
				Email.value = value;
			}
		}
	}
	
	public string password
	{
		get 
		{
			return Password.value;
		}
		set
		{
			if (Password != null)
			{
				Password.value = value;
			}
		}
	}
	
	void Awake()
	{
	}

    void OnEnable()
    {
        string fullName = NetworkController.Instance.FacebookName;
		string fullNameFirst = NetworkController.Instance.FacebookFirst;
		string currentName;
        if (!Platform.IsSteamApp())
        {
            // A full name longer than maxUsernameLength (35) characters is replaced by the first
            // name alone.
            currentName = fullName.Length > maxUsernameLength ? fullNameFirst : fullName;
            facebookName.text = string.Format(Localization.Localize("UI"), currentName);
        }
        else
        {
            string steamName = SteamManager.Instance().GetSteamName();
            facebookName.text = string.Format(Localization.Localize("UI"), steamName);
        }
		Messenger.AddListener("OnNoEnoughMoney", new Callback(OnNoEnoughMoney));
	}

	void OnDisable()
	{
		string s = String.Empty;
		password = s;
		email = s;
		Messenger.RemoveListener("OnNoEnoughMoney", new Callback(OnNoEnoughMoney));
	}
	
	public void SM_OnSubmit()
    {
        if (isUserInputCorrect())
        {
            NetworkController.Instance.Login(this);
        }
    }
	
	/// <summary>
	/// Returns true for any input, so every submit reaches Login.
	/// </summary>
	bool isUserInputCorrect()
	{
		return true;
	}

	void OnNoEnoughCoins()
	{
		NetworkController.Instance.UpdatePreferences();
	}

	/// <summary>
	/// The Facebook account being linked already belongs to another player: the merge form opens
	/// with that account's email (NetworkController.MergeEmail).
	/// </summary>
	public static void OnFacebookMerge()
	{
		EventSystem.DispatchEvent("NET_MERGEFORM");
	}

	public static void OnNoEnoughMoney()
	{
		// Loads the OutOfCurency prefab from resources, instantiates it and pushes it onto the
		// popup stack. The method is static, so the listener added in OnEnable needs no form
		// instance.
		GameObject prefab = Instantiate(ResourcesHelper.Load("OutOfCurency", typeof(GameObject)) as GameObject) as GameObject;
		PopupStack.Instance.AddPopUp(prefab);
	}
}
