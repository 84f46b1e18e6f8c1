/*
 * Collects an email and a password, checks them locally, and hands the form to NetworkController
 * for a login or a signup, depending on Mode. Event subscriptions are added in OnEnable and
 * removed in OnDisable, which also clears both fields. After NET_COMPLETE the form moves on to the
 * splash screen or the name form. onInitDataLoading clears only the password, and
 * onInitUserNameChecker opens a warning popup.
 */
using UnityEngine;

public class LoginForm : MonoBehaviour
{
	public GameObject GUIController;
	public GameObject popupBasePrefab;
	public GameObject contentPrefab;
	
	public Methods Mode;
	
	public UIInput Email;
	public UIInput Password;
	
	/// <summary>
	/// The getters read the inputs without a null check, while the setters skip a missing input.
	/// </summary>
	public string email {
		get {
			return this.Email.value;
		}
		set {
			if ( this.Email != null ) {
				this.Email.value = value;
			}
		}
	}
	
	public string password {
		get {
			return this.Password.value;
		}
		set {
			if ( this.Password != null ) {
				this.Password.value = value;
			}
		}
	}

	void Awake()
	{
	}

	void OnEnable()
	{
		EventBus.Subscribe( "NET_AUTHENTICATED", new Callback<bool>( opLoginRequestReceipt ) );
		EventBus.Subscribe( "onInitUserNameChecker", new Callback( OnShowRandomName ) );
		EventBus.Subscribe( "onInitDataLoading", new Callback( OnResetPassword ) );
		EventBus.Subscribe( "NET_COMPLETE", new Callback<bool>( OnLoggedIn ) );
	}
	
	void OnDisable()
	{
		Reset();
		
		EventBus.Unsubscribe("onInitDataLoading", new Callback(OnResetPassword));
		EventBus.Unsubscribe<bool>("NET_AUTHENTICATED", new Callback<bool>(opLoginRequestReceipt));
		EventBus.Unsubscribe("onInitUserNameChecker", new Callback(OnShowRandomName));
		EventBus.Unsubscribe<bool>("NET_COMPLETE", new Callback<bool>(OnLoggedIn));
	}
	
	public void OnSubmitEvent()
	{
	}
	
	public void SM_OnSubmit() 
	{
		if ( !this.Validate() )
			return;
		
		// Mode chooses the network call, and any other enum value only logs an error. The
		// connection warning is checked after the call whatever the mode.
		if(this.Mode == Methods.Login)
			NetworkController.Instance.Login( this );
		else if ( this.Mode == Methods.Signup )
			NetworkController.Instance.ConfirmLogin( this );
		else
			DebugUtils.LogError("Unknown out action.");

		if (!NetworkController.IsConnected)
			DebugUtils.LogWarning("We are not connected to the server.");
	}

	public void SM_OnForgotPassword()
	{
		GameSettings.Instance.goForgotPasswordGuidePage();
	}
	
	private void opLoginRequestReceipt( bool success )
	{
		if (!NetworkController.IsAuthenticated)
			DebugUtils.LogWarning("Login was not successful.");
	}
	
	private void OnLoggedIn( bool showFreeGamesPopup )
	{
		// NetworkController.IsComplete alone decides between the splash screen and the name form.
		if (NetworkController.IsComplete) {
			GUIController.GetComponent<GUIController>().ShowSplash();
		} else {
			GUIController.GetComponent<GUIController>().ShowNameForm();
		}
	}

	private bool Validate()
	{
		// Checks stop at the first failure and show one message. A blank email and a malformed one
		// both show the same email prompt.
		if ( string.IsNullOrEmpty ( this.email ) ) {
			PopupStack.Instance.ShowMessage( "Enter your email" );
			return false;
		}

		bool LooksLikeEmail = System.Text.RegularExpressions.Regex.IsMatch(email, @"^([a-z0-9_\.\-\+]+@[\da-z\.-]+\.[a-z\.]{2,6})$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);

		if (!LooksLikeEmail)
		{
			PopupStack.Instance.ShowMessage( "Enter your email" );
			return false;
		}
		if ( string.IsNullOrEmpty ( this.password ) ) {
			PopupStack.Instance.ShowMessage( "Enter password" );
			return false;
		}
		return true;
	}

	private void OnShowRandomName()
	{
		GameObject popupBaseInstance = (GameObject)GameObject.Instantiate( ResourcesHelper.Load ( "ShowWarningPopup", typeof( GameObject ) ) as GameObject );
		PopupStack.Instance.AddPopUp( popupBaseInstance );
	}
	
	private void Reset()
	{
		// Reset goes through the property setters, so an unassigned input is skipped.
		this.email = string.Empty;
		OnResetPassword();
	}
	
	private void OnResetPassword()
	{
		this.password = string.Empty;
	}
	
	public enum Methods
	{
		Login,
		Signup,
	}

}
