/*
 * Drives the nickname form: it pre-fills a name from the platform, keeps the register button
 * enabled only while the input is valid, and sends the chosen name to NetworkController. OnEnable
 * subscribes four Messenger handlers and OnDisable removes the same four. Those handlers react to
 * network events by showing the splash, pushing an account-join popup, or choosing which merge
 * form to open. loginType is stored by the registration handler and read later when a merge is
 * needed.
 */
using System;
using UnityEngine;

public class NameForm : MonoBehaviour
{

	public GameObject GUIController;
	//<-инфо для мерджа аккаунтов
	public GameObject contentPrefab;
	public UILabel chooseNicnameLabel;
	public GameObject buttonRegister;
	public GameObject buttonInfo;
	public GameObject freeDeckLable;

	public string username
	{
		get { return this.Username.value; }
	}

	private int loginType = 0;
	private void SetUsername(string t)
	{
		Username.value = t;
	}
	private Boolean okToSubmit = true;
	/// <summary>
	/// Called with the validator's result. Valid input fades the button in and enables its
	/// collider; invalid input dims it and disables clicks.
	/// </summary>
	void SM_OnTextChange(bool val)
	{
		okToSubmit = val;
		if (okToSubmit)
			tweenAlpha(buttonRegister.transform);
		else
			HideAlpha(buttonRegister.transform);
	}
	public UIInput Username;
	public SlidingPopup slidingPopup;

	private GameObject infoBox;

	public GameObject infoHolder;
	public UIScrollView dragablePanel;
	public UIGrid grid;
	public GameObject gridCenter;


	/// <summary>
	/// The Steam name is checked after the Kongregate name, so on Steam it overrides any proposed
	/// web name.
	/// </summary>
	void OnEnable()
	{
		Username.defaultText = Username.label.text;


		if (Platform.IsWeb() && !Application.isEditor && !string.IsNullOrEmpty(KongregateController.proposedName))
		{
			Username.value = KongregateController.proposedName;
			Username.isSelected = true;
		}
		if (Platform.IsSteamApp() && !string.IsNullOrEmpty(SteamManager.Instance().GetSteamName()))
		{
			Username.value = SteamManager.Instance().GetSteamName();
			Username.isSelected = true;
		}

       
        InitInfoLable();
		// Sets the button's initial state from the current text, so a pre-filled name is accepted
		// without an edit.
		if (Username.GetComponent<LengthValidator>() != null)
			SM_OnTextChange(Username.GetComponent<LengthValidator>().IsValid);
		// Each listener here must be removed in OnDisable, or every re-enable would register it
		// again.
		Messenger.AddListener<Boolean>("NET_COMPLETE", SM_OnUsernameSubmitted);
		Messenger.AddListener<int>("onPlayerRegistrated", SM_OnPlayerAuthorized);
		Messenger.AddListener("NET_MERGEFORM", SM_OnMergeNeeded);
		Messenger.AddListener<string>("NET_NAME_SUGGEST", SetUsername);
	}
	void OnDisable()
	{

		Messenger.RemoveListener<Boolean>("NET_COMPLETE", SM_OnUsernameSubmitted);
		Messenger.RemoveListener<int>("onPlayerRegistrated", SM_OnPlayerAuthorized);
		Messenger.RemoveListener("NET_MERGEFORM", SM_OnMergeNeeded);
		Messenger.RemoveListener<string>("NET_NAME_SUGGEST", SetUsername);
	}

	private string chooseNiknameText = "您还没有昵称，\n 请给您的角色起一个吧！\n [fbf6ec30]{0}";
    private string hintText = "提示";



	/// <summary>
	/// Uses the Steam or Facebook name first and falls back to the stored game name. If neither is
	/// set, the slot is filled with an empty string.
	/// </summary>
	private void InitInfoLable()
	{
		string loginName = "";
		string name = Platform.IsSteamApp() ? SteamManager.Instance().GetSteamName() : NetworkController.Instance.FacebookName;
		string newName = PlayerPrefsExt.GetString(PlayerSettingsController.NetGameNameKey);

		if (!String.IsNullOrEmpty(name))
		{
			loginName += name;
		}
		else if (!String.IsNullOrEmpty(newName))
		{
			loginName += newName;
		}

		// The localized template has one {0} slot that receives the chosen name.
		loginName = string.Format(Localization.Localize(chooseNiknameText), loginName);

		chooseNicnameLabel.text = loginName;
	}

	public void SM_OnSubmit()
	{
		if (IsNickNomeCorrect())
		{
			// A false result is only logged; nothing is shown to the player.
			if (!NetworkController.Instance.SetName(username))
			{
                DebugUtils.Log("skip Check Nick in build");
            }
        }
    }

	void SM_OnUsernameSubmitted(Boolean isOK)
	{
		if (NetworkController.IsComplete)
			this.GUIController.GetComponent<GUIController>().ShowSplash();
		else
			DebugUtils.Log("NetworkController is not complete!");
	}
	void SM_OnPlayerAuthorized(int loginType)
	{
		this.loginType = loginType;
		var merg = (GameObject)Instantiate(contentPrefab);
		merg.GetComponent<JoinAccounts>().SetUserLoginText(this.username);
		PopupStack.Instance.AddPopUp(merg);
	}
	void SM_OnMergeNeeded()
	{
		if (PlayerPrefsExt.HasKey(PlayerSettingsController.NetNTRUSER))
		{
			this.GUIController.GetComponent<GUIController>().ShowMergeForm();
		}
		else
		{
			if (Platform.IsSteamApp())
			{
				if (loginType == 1)
					this.GUIController.GetComponent<GUIController>().ShowMergeWithFacebookForm();
				else
				{
					this.GUIController.GetComponent<GUIController>().ShowMergeForm();
				}
			}
			else
			{
				this.GUIController.GetComponent<GUIController>().ShowMergeWithFacebookForm();
			}
		}
		PopupStack.Instance.ClosePopUp();
	}

	/// <summary>
	/// Passes if any character is in the range 'A' to 'z'. For example, "123" fails and shows a
	/// message, while "7a" passes.
	/// </summary>
	private Boolean IsNickNomeCorrect()
	{
		String NickName = username;
		Boolean isOk = false;
		foreach(var ch in NickName)
		{
			if (ch >= 'A' && ch <= 'z') isOk = true;
		}
		if (!isOk)
		{
			PopupStack.Instance.ShowMessage(Localization.Localize("Text_NickNameisDigit"));
		}
		return isOk;
	}

	/// <summary>
	/// Child widgets fade to full alpha, except the button's tweenTarget widget, which fades to
	/// alpha 0 over 0.05 seconds.
	/// </summary>
	void tweenAlpha(Transform button)
	{
		UIWidget[] ws = button.GetComponentsInChildren<UIWidget>();
		Color t;
		foreach (UIWidget w in ws)
		{
			if (w != button.GetComponent<UIButton>().tweenTarget.GetComponent<UIWidget>())
			{
				t = w.color;
				t.a = 1f;
				TweenColor.Begin(w.gameObject, 0.05f, t);
			}
		}
		t = button.GetComponent<UIButton>().tweenTarget.GetComponent<UIWidget>().color;
		t.a = 0f;
		TweenColor.Begin(button.GetComponent<UIButton>().tweenTarget, 0.05f, t);
		button.collider.enabled = true;
	}

	void HideAlpha(Transform button)
	{
		UIWidget[] ws = button.GetComponentsInChildren<UIWidget>();

		foreach (UIWidget w in ws)
		{
			// Widgets already at alpha 0, such as a hidden tweenTarget, stay hidden. All others go
			// to half alpha.
			if (w.color.a != 0)
			{
				Color t = w.color;
				t.a = 0.5f;
				TweenColor.Begin(w.gameObject, 0.05f, t);
			}
		}
		button.collider.enabled = false;
	}
	public void OnEnterEvent()
	{
		
	}
}
