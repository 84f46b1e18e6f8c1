/*
 * Shows one Facebook friend in a list row and lets the player challenge or invite them.
 * UpdateFriendInfo stores the friend and fills the label. It then starts a coroutine that
 * downloads the picture into the avatar widget. SM_OnInvite opens an app-request dialog through
 * FacebookAndroid and sets challengeExecuted. The dialog events, subscribed only while the row is
 * enabled, report success only when that flag is set, and both outcomes clear it. SM_OnChallenge
 * sends a server request only for friends who also play the game.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FacebookFriendPrefab : MonoBehaviour
{
	public UILabel nickName;
	public UITexture avatar;

	/// <summary>
	/// Kept for the challenge and invite handlers, which dereference it, so UpdateFriendInfo must
	/// run before either of them.
	/// </summary>
	FacebookFriendInfo info;

	private bool challengeExecuted;

	/// <summary>
	/// A name longer than this falls back to the first name; with the default of 40, a 45-character
	/// full name shows only first_name.
	/// </summary>
	public int maxUsernameLength = 40;

	Texture2D _avatar;

	public void OnEnable()
	{
		FacebookManager.dialogCompletedWithUrlEvent += FacebookSuccess;
		FacebookManager.dialogFailedEvent += FacebookFailed;
	}

	public void OnDisable()
	{
		FacebookManager.dialogCompletedWithUrlEvent -= FacebookSuccess;
		FacebookManager.dialogFailedEvent -= FacebookFailed;
	}

	private void FacebookSuccess(string url)
	{
		// Every enabled row receives the same event, so the flag limits the message to the row
		// that opened the dialog.
		if (url.Contains("dialog/apprequests") && challengeExecuted)
		{
			PopupStack.Instance.ShowMessage("You have successfully \ninvited your friend to join!");
		}
		challengeExecuted = false;
	}

	private void FacebookFailed(Prime31.P31Error error)
	{
		challengeExecuted = false;
	}

	public void UpdateFriendInfo(FacebookFriendInfo info)
	{
		this.info = info;
		if (info.ingameFriend != null)
		{
			nickName.text = info.first_name + " (" + info.ingameFriend.nickname + ")";
		}
		else
		{
			nickName.text = info.name.Length > maxUsernameLength ? info.first_name : info.name;
		}
		StartCoroutine("SC_GetFacebookAvatar", info.pic_square);
	}

	IEnumerator SC_GetFacebookAvatar(string url)
	{
		WWW www = new WWW(url);
		yield return www;

		Texture2D avatarWWW = www.texture;

		// don't set avatar for facebook users without avatars
		if (avatarWWW.width != 8 || avatarWWW.height != 8)
		{
			// The row gets a new material built from the widget's shader before the downloaded
			// texture is assigned, and MarkAsChanged makes the widget redraw.
			avatar.material = new Material(avatar.shader);
			avatar.mainTexture = avatarWWW;
			avatar.MarkAsChanged();
			_avatar = avatarWWW;
		}
		// The request is released whether or not the picture was used.
		www.Dispose();
		www = null;
	}

	public void SM_OnChallenge()
	{
		if (info.ingameFriend != null)
		{
			ClientCommandQueue.AddRequest<PreferencesResponse>(Protocol.FriendChallenge, info.ingameFriend);
		}
	}

	public void SM_OnInvite()
	{
		string link = "https://apps.example/app/id000000000";
		string message = string.Format(Localization.Localize("From: ") + link + Localization.Localize("{0}, invites you to join Spyglass and play a game of Spyglass with her =)."), NicknamesController.GetPlayerNickname());
		if (FacebookController.IsAvailable)
		{
		}
		else
		{
			string accessToken = string.Empty;
			accessToken = FacebookAndroid.getAccessToken();
			// Without an access token no dialog opens, and challengeExecuted stays false.
			if (!string.IsNullOrEmpty(accessToken))
			{
				Dictionary<string, string> parameters = new Dictionary<string, string>();

				parameters.Add(FacebookAndroid.DIALOG_PARAM_TITLE, Localization.Localize("Invite"));
				parameters.Add(FacebookAndroid.DIALOG_PARAM_TYPE, FacebookAndroid.DIALOG_TYPE_APPREQUESTS);
				parameters.Add(FacebookAndroid.DIALOG_PARAM_MESSAGE, message);
				parameters.Add(FacebookAndroid.DIALOG_PARAM_TO, info.uid.ToString());

				FacebookAndroid.showDialog(FacebookAndroid.DIALOG_TYPE_APPREQUESTS, parameters);

				// Set only after showDialog, so a later success event is credited to this row.
				challengeExecuted = true;
			}
		}
	}
}
