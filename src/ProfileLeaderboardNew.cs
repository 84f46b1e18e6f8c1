/*
 * Fills one leaderboard row, either from a server UserScoreboard entry through SetData or from the
 * local player's stored values through SetHero. When the row's profile popup event fires, it asks
 * the server for that user's info. The rank name and both rank images are optional and skipped
 * when unset.
 */
using UnityEngine;

public class ProfileLeaderboardNew : MonoBehaviour {

    public UILabel position;
    public UILabel username;
    public UILabel elo;
    public UILabel level;

    public UILabel rankName;
    public UITexture rankBigSprite;
    public UISprite rankSmallSprite;

	private UserScoreboard _userScoreboard;
	private int _userId;

	public void SetData(UserScoreboard userScoreboard)
	{
		_userScoreboard = userScoreboard;
		// Place 0 means no place and shows "-"; a null name shows blank.
		position.text = _userScoreboard.Place != 0 ? _userScoreboard.Place.ToString () : "-";
        username.text = _userScoreboard.UserName != null ? _userScoreboard.UserName : string.Empty;
		elo.text = _userScoreboard.SkillRating.ToString ();
		level.text = _userScoreboard.Level.ToString ();
		// The rating level picks the localized name, the big icon and the small sprite; for
		// example, level 2 gives "Skills_Level_2", "ratingIcon2" and "rankIcon2".
		if (rankName != null) {
			rankName.text =  Localization.Localize("Skills_Level_" + _userScoreboard.RatingLevel.ToString ());
		}

		if (rankBigSprite != null) {
			rankBigSprite.mainTexture = ResourcesHelper.Load ("Textures/Profile/Leaderboard/ratingIcon" + _userScoreboard.RatingLevel.ToString ()) as Texture2D;
			// A material is built from the texture's shader only when none exists yet.
			if (rankBigSprite.material == null) {
				Material mat = new Material(rankBigSprite.shader);
				mat.mainTexture =  rankBigSprite.mainTexture;
				
				rankBigSprite.material = mat;
			}
		}

		if (rankSmallSprite != null) {
			rankSmallSprite.spriteName = "rankIcon" + _userScoreboard.RatingLevel.ToString ();
		}
	}

    /// <summary>
    /// Shows the local player with no place. It leaves _userScoreboard as it is, so a row filled
    /// earlier by SetData keeps that entry's id.
    /// </summary>
    public void SetHero()
    {
        position.text = "-";
        username.text = NicknamesController.GetPlayerNickname();
        elo.text = PlayerPrefsExt.GetEncryptedInt(Consts.UserData.skillRating).ToString();
        level.text = PlayerPrefsExt.GetEncryptedInt(Consts.UserData.level).ToString();
        if (rankName != null) {
            rankName.text =  Localization.Localize("Skills_Level_" + PlayerPrefsExt.GetInt (Consts.UserData.skillRatingLevel).ToString ());
        }
        
        if (rankBigSprite != null) {
            rankBigSprite.mainTexture = ResourcesHelper.Load ("Textures/Profile/Leaderboard/ratingIcon" + PlayerPrefsExt.GetInt (Consts.UserData.skillRatingLevel).ToString ()) as Texture2D;
            if (rankBigSprite.material == null) {
                Material mat = new Material(rankBigSprite.shader);
                mat.mainTexture =  rankBigSprite.mainTexture;
                
                rankBigSprite.material = mat;
            }
        }
        
        if (rankSmallSprite != null) {
            rankSmallSprite.spriteName = "rankIcon" + PlayerPrefsExt.GetInt (Consts.UserData.skillRatingLevel).ToString ();
        }
    }

    /// <summary>
    /// Empties the position, name and rating only; the level and rank visuals keep their last
    /// values.
    /// </summary>
    public void Clear()
    {
        position.text = string.Empty;
        username.text = string.Empty;
        elo.text = string.Empty;
    }

    public void SetUserName(string name)
    {
        username.text = name;
    }

    /// <summary>
    /// The player the row stands for until SetData brings a scoreboard entry; an id that is not a
    /// number counts as none (0).
    /// </summary>
    public void SetUserId(string userId)
    {
        int.TryParse(userId, out _userId);
    }

    /// <summary>
    /// Uses the row set by SetData; a row filled only by SetHero uses the id given to SetUserId.
    /// </summary>
    public void OnShowUserProfilePopupEvent()
    {
        NetworkController.Instance.GetUserInfo(_userScoreboard != null ? _userScoreboard.UserID : _userId);
    }
}
