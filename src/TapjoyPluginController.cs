/*
 * Connects the Tapjoy plugin once a network connection exists and keeps the plugin's user id in
 * step with the stored PlayerDBID. Message listeners and plugin events are added in OnEnable and
 * removed in OnDisable. connectCallSucceeded records the id it sends, so the two profile-loaded
 * handlers re-run it only when the stored id has changed. A full-screen ad is shown when its
 * request succeeds and a message popup appears when it fails, while a completed video or a closed
 * full-screen view both request gems.
 */
using System.Collections.Generic;
using UnityEngine;

public class TapjoyPluginController : MonoBehaviour
{
	public static string CurrencyID = "0";

	/// <summary>
	/// The PlayerDBID last handled by connectCallSucceeded; 0 until then, and compared with the
	/// stored id to decide whether to send it again.
	/// </summary>
	private int userId;

	/// <summary>
	/// Set before the connect request, so later connectivity messages never connect a second time.
	/// </summary>
	private bool tapjoyInitialized;

	/// <summary>
	/// Close callback for the failure popup, created on the first failure and reused by every later
	/// one.
	/// </summary>
	private static Callback _mmAccountCancel;

	private void OnEnable()
	{
		// Both the bool "NetworkProfileLoaded" message and the parameterless profile update are
		// listened to, and each is removed in OnDisable.
		MessageController.AddListener<bool>(GameEvent.NetworkController_IsConnectedChange, OnConnectedToNetworkFinished);
		MessageController.AddListener<bool>("NetworkProfileLoaded", OnNetworkProfileLoaded);
		MessageController.AddListener(Consts.USER_SCORE_LOADED, OnNetworkProfileLoaded);
		DebugUtils.Log(new object[]
		{
			"Tapjoy :::: "
		});
		TapjoyPlugin.viewClosed += this.viewClosed;
		TapjoyPlugin.connectCallSucceeded += this.connectCallSucceeded;
		TapjoyPlugin.videoAdCompleted += this.onVideoAdComplete;
		TapjoyPlugin.videoAdFailed += this.onVideoAdFailed;
		TapjoyPlugin.getFullScreenAdFailed += this.requestFullScreenAdFailed;
		TapjoyPlugin.getFullScreenAdSucceeded += this.requestFullScreenAdSucceeded;
	}

	private void OnDisable()
	{
		MessageController.RemoveListener<bool>(GameEvent.NetworkController_IsConnectedChange, OnConnectedToNetworkFinished);
		MessageController.RemoveListener<bool>("NetworkProfileLoaded", OnNetworkProfileLoaded);
		MessageController.RemoveListener(Consts.USER_SCORE_LOADED, OnNetworkProfileLoaded);
		TapjoyPlugin.viewClosed -= this.viewClosed;
		TapjoyPlugin.connectCallSucceeded -= this.connectCallSucceeded;
		TapjoyPlugin.videoAdCompleted -= this.onVideoAdComplete;
		TapjoyPlugin.videoAdFailed -= this.onVideoAdFailed;
		TapjoyPlugin.getFullScreenAdFailed -= this.requestFullScreenAdFailed;
		TapjoyPlugin.getFullScreenAdSucceeded -= this.requestFullScreenAdSucceeded;
	}

	/// <summary>
	/// When noFiles is true and the stored PlayerDBID differs from userId, the user id is sent to
	/// the plugin again.
	/// </summary>
	private void OnNetworkProfileLoaded(bool noFiles)
	{
		if (noFiles && PlayerPrefsExt.GetInt("PlayerDBID") != this.userId)
		{
			this.connectCallSucceeded();
		}
	}

	private void OnNetworkProfileLoaded()
	{
		if (NetworkController.IsAuthenticated && PlayerPrefsExt.GetInt("PlayerDBID") != this.userId)
		{
			this.connectCallSucceeded();
		}
	}

	private void Start()
	{
		// The connection may already be up before any change message arrives, so the current state
		// is checked once here.
		this.OnConnectedToNetworkFinished(NetworkController.IsConnected);
	}

	private void OnConnectedToNetworkFinished(bool connected)
	{
		// Only the first call with connected true gets past this; disconnect messages do nothing.
		if (this.tapjoyInitialized || !connected)
		{
			return;
		}
		this.tapjoyInitialized = true;
		if (Application.platform == RuntimePlatform.Android)
		{
			// Attaches the calling thread to the Java VM before plugin calls go through JNI.
			AndroidJNI.AttachCurrentThread();
		}
		// On platforms other than Android and iOS no connect request is sent, yet
		// tapjoyInitialized stays true.
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		if (Application.platform == RuntimePlatform.Android)
		{
			dictionary.Add("TJC_OPTION_ENABLE_LOGGING", true);
			dictionary.Add("TJC_OPTION_USER_ID", PlayerPrefsExt.GetInt("PlayerDBID").ToString());
			TapjoyPlugin.RequestTapjoyConnect("YOUR_TAPJOY_ANDROID_APP_ID", "YOUR_TAPJOY_ANDROID_SECRET_KEY", dictionary);
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			dictionary.Add("TJC_OPTION_DISABLE_LOGGING", true);
			dictionary.Add("PlayerDBID", PlayerPrefsExt.GetInt("PlayerDBID").ToString());
			dictionary.Add("TJC_OPTION_SDK_TYPE", "native");
			TapjoyPlugin.RequestTapjoyConnect("YOUR_TAPJOY_IOS_APP_ID", "YOUR_TAPJOY_IOS_SECRET_KEY", dictionary);
		}
	}

	private void Awake()
	{
	}

	private void requestFullScreenAdFailed()
	{
		PopupStack instance = PopupStack.Instance;
		string text = Localization.Localize("DESC_TAPJOY_REQUEST_FAILED");
		if (TapjoyPluginController._mmAccountCancel == null)
		{
			TapjoyPluginController._mmAccountCancel = new Callback(TapjoyPluginController.TClose);
		}
		instance.ShowMessage(text, TapjoyPluginController._mmAccountCancel);
	}

	private void requestFullScreenAdSucceeded()
	{
		TapjoyPlugin.ShowFullScreenAd();
		// Tells listeners to remove the Tapjoy UI once the ad is on screen.
		MessageController.SendMessage("RemoveTapjoyUI");
	}

	private void onVideoAdFailed()
	{
		TapjoyPlugin.HideDisplayAd();
	}

	public void onVideoAdComplete()
	{
		NetworkController.Instance.GetGemsAfterVideo();
	}

	/// <summary>
	/// Closing the full-screen view requests the gem reward as a finished video does; other view
	/// types are ignored.
	/// </summary>
	public void viewClosed(TapjoyViewType e)
	{
		if (e == TapjoyViewType.FULLSCREEN)
		{
			NetworkController.Instance.GetGemsAfterVideo();
		}
	}

	private void connectCallSucceeded()
	{
		this.userId = PlayerPrefsExt.GetInt("PlayerDBID");
		// A stored id of 0 is not sent to the plugin, but display ad auto refresh is still turned
		// on.
		if (this.userId != 0)
		{
			TapjoyPlugin.SetUserID(this.userId.ToString());
		}
		TapjoyPlugin.EnableDisplayAdAutoRefresh(true);
	}

	/// <summary>
	/// Closes the top popup and, as a successful ad request does, tells listeners to remove the
	/// Tapjoy UI.
	/// </summary>
	private static void TClose()
	{
		PopupStack.Instance.ClosePopUp();
		MessageController.SendMessage("RemoveTapjoyUI");
	}
}
