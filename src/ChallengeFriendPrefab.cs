/*
 * Fills one friend row from a PreferencesResponse; a tap raises SHOW_USER_PROFILE with that
 * response, and ChallengeForm then opens the profile popup.
 */
using UnityEngine;

public class ChallengeFriendPrefab : MonoBehaviour
{
	public UILabel nickName;
	public UITexture avatar;
	public GameObject blitzAvailableCheckmark;

	public UISprite rank;

	private PreferencesResponse _data;

	public void Initialize( PreferencesResponse data )
	{
		this._data = data;
        
		nickName.text = data.nickname;
        
		var avatarData = AvatarsConfig.Instance.GetAvatarByUID(data.avatarUID);

		avatar.mainTexture = avatarData.IconTexture;
        
		// A material is created only when none is set, so the tint below has a material to write
		// to.
		if( avatar.material == null )
		{
			Material mat = new Material( avatar.shader );
			mat.mainTexture = avatar.mainTexture;
			avatar.material = mat;
		}
        
		// A teamColorUID of 0 falls back to the main colour of TEAM_2.
		if( data.teamColorUID != 0 ) 
		{ 
			avatar.material.SetColor("_Color", TeamColorsConfig.Instance.GetTeamColorByUID(data.teamColorUID));
		}
		else 
		{
			avatar.material.SetColor("_Color", (Color)TeamColorsConfig.Instance.GetMainTeamColorData(Team.TEAM_2).color);
		}
        
        
		blitzAvailableCheckmark.SetActive(data.IsAllowableBlitz);
        
		// A rank of 5 gives the sprite name "rank5".
		rank.spriteName = "rank" + data.rank.ToString(); 
	}

	public void SM_OnChallenge()
	{
		EventDispatcher.DispatchEvent<PreferencesResponse>(Events.SHOW_USER_PROFILE, _data);
	}
	
	public void OnShowUserProfilePopupEvent()
	{
		NetworkController.Instance.GetUserInfo( _data.id ); 
	}
}
