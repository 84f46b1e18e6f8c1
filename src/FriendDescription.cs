/*
 * Fills a player profile card from a PreferencesResponse and shows the buttons that fit the
 * friendship state. SetData derives three flags: already friends, a request to the current player,
 * and a request from the current player. These flags toggle the unfriend, blitz, duel, add, accept
 * and decline buttons and pick the request label. Accept and decline taps go to callbacks set by
 * the owner.
 */
using UnityEngine;

public class FriendDescription : MonoBehaviour
{
	public UILabel nickName;
	public GameObject buttonUnfriend;
	public GameObject buttonAddToFriendList;
	public UITexture avatar;
	public UITexture rank;
	public UILabel rankName;
	public GameObject blitzButton;
	public GameObject blitzButtonNotAvailable;
	public GameObject duelButton;
	public GameObject buttonAcceptFriend;
	public GameObject buttonDeclineFriend;
	public GameObject buttonAddFriend;
	public UILabel requestStateLabel;

	public Callback onAccept;
	public Callback onDecline;

	public void SetData(PreferencesResponse data)
	{
		requestStateLabel.text = string.Empty;

		// For example, friendStatus 0 with request state 3 gives isFriends false and
		// isRequestToCurrent true. Accept and decline then show, and the label reads Friend
		// Request.
		bool isFriends = data.friendStatus == 1 || data.FriendRequestStateAsInt == 0;
		bool isRequestToCurrent = data.state == 2 || data.FriendRequestStateAsInt == 3 || data.friendStatus == 2; 
		bool isRequestFromCurrent = data.FriendRequestStateAsInt == 1; 

		nickName.text = data.nickname;
		buttonUnfriend.SetActive(isFriends);
		avatar.mainTexture = AvatarsConfig.Instance.GetAvatarByUID(data.avatarUID).IconTexture;
		// A material is created only when the widget has none; later calls keep that material and
		// only change its tint.
		if (avatar.material == null)
		{
			Material mat = new Material(avatar.shader);
			mat.mainTexture = avatar.mainTexture;
			avatar.material = mat;
		}

		// A team color UID of 0 falls back to the main color of TEAM_2.
		if (data.teamColorUID != 0)
		{
			avatar.material.SetColor("_TintColor", TeamColorsConfig.Instance.GetTeamColorByUID(data.teamColorUID));
		}
		else
		{
			avatar.material.SetColor("_TintColor", TeamColorsConfig.Instance.GetMainTeamColorData(Team.TEAM_2).color);
		}

		// Rank 5 builds the key Rank5, used both for the localized name and for the texture
		// resource.
		rankName.text = Localization.Localize("Rank" + data.rank.ToString());
		rank.mainTexture = ResourcesHelper.Load("Rank" + data.rank.ToString()) as Texture2D;
		if (rank.material == null)
		{
			Material mat = new Material(rank.shader);
			mat.mainTexture = rank.mainTexture;
			rank.material = mat;
		}

		// Friends see exactly one of the two blitz buttons, chosen by IsAllowableBlitz;
		// non-friends see neither.
		blitzButton.SetActive(isFriends && data.IsAllowableBlitz);
		blitzButtonNotAvailable.SetActive(isFriends && !data.IsAllowableBlitz);
		duelButton.SetActive(isFriends);
		buttonAddFriend.SetActive(!isFriends && !isRequestToCurrent && !isRequestFromCurrent);
		buttonAcceptFriend.SetActive(!isFriends && isRequestToCurrent);
		buttonDeclineFriend.SetActive(!isFriends && isRequestToCurrent);

		// When the players are already friends, no branch matches and the label stays empty, as
		// set at the start.
		if (!isFriends && !isRequestToCurrent && !isRequestFromCurrent)
		{
			requestStateLabel.text = Localization.Localize("Add to Friends");
		}
		else if (!isFriends && !isRequestToCurrent && isRequestFromCurrent)
		{
			requestStateLabel.text = Localization.Localize("Friend Request Pending");
		}
		else if (!isFriends && isRequestToCurrent)
		{
			requestStateLabel.text = Localization.Localize("Friend Request");
		}
	}

	void OnAccept()
	{
		if (onAccept != null)
		{
			onAccept();
		}
	}

	void OnDecline()
	{
		if (onDecline != null)
		{
			onDecline();
		}
	}
}
