/*
 * Fills a two-sided pre-game screen, host and guest, from ids and game data passed in by its
 * callers: names, crowns, avatar icons tinted with team colors, team pictures, player stats, the
 * turn number and the game type. Each public method stands alone and keeps no state beyond the
 * widget references set on the component, so callers may use them in any order. The Show methods
 * each toggle one object and skip it when it is unassigned. For the stats, the opponent's figures
 * come from the game reference and the local player's from stored preferences, and myIndex decides
 * which side gets which.
 */
using UnityEngine;
using System.IO;

public class LoadingScreen : MonoBehaviour
{
	
	public UITexture hostAvatar;
	public GameObject hostCrown;
	public UILabel hostName;
	
	public UITexture guestAvatar;
	public GameObject guestCrown;
	public UILabel guestName;
	
	public UITexture hostTeam;
	public UITexture guestTeam;
	
	public UISprite hostColorSprite;
	public UISprite guestColorSprite;
	
	public UILabel hostTeamName;
	public UILabel guestTeamName;

	public UILabel hostLevel;
	public UILabel guestLevel;
	public UILabel hostWins;
	public UILabel guestWins;
	public UILabel hostLoses;
	public UILabel guestLoses;
	public UILabel hostRankName;
	public UILabel guestRankName;
	public UILabel hostElo;
	public UILabel guestElo;
	public UITexture hostRank;
	public UITexture guestRank;
	
	public UILabel LabelTurn;
	
	public GameTypeIndicator gameTypeIndicator;
	
	public GameObject backFromGameScreen;
	public GameObject enterToChallengeOrTutorialScreen;
	
	public GameObject playersData;
	
	public VersusIconsSwitcher versusIconsSwitcher;

	public GameObject LoadingStaff;
	
	public UILabel nameOfLoadingMode;
	public UILabel titleLabel;
	public UITexture backSprite;
	public UITexture iconEnteringTexture;
	public GameObject backSpriteArabicGirl;

	public GameObject challengesBackground;
	
	public UILabel backLabel;

	/// <summary>
	/// Each label is written only when it is assigned, so a screen without name labels can still
	/// call this.
	/// </summary>
	public void SetLoadingScreenAssignatedText( string hostName, string guestName ) {
		if(this.hostName != null)
		{
			this.hostName.text = hostName;
		}
		
		if(this.guestName != null)
		{
			this.guestName.text = guestName;
		}
	}
	
	/// <summary>
	/// Each side runs only when its avatar texture is assigned, and its color sprite must then be
	/// assigned too. The avatar's icon becomes the widget texture, a material is built from the
	/// widget's shader when none exists, and the team color is set on that material and on the
	/// sprite. A lookup that yields white counts as no color, so that side falls back to its main
	/// team color: TEAM_1 for the host and TEAM_2 for the guest.
	/// </summary>
	public void UpdateFloaters( int hostAvatarUID, int hostTeamColorUID, int guestAvatarUID, int guestTeamColorUID ) {
		if(hostAvatar != null)
		{
			Avatar avatar = AvatarsConfig.Instance.GetAvatarByUID(hostAvatarUID);
			avatar.vip = false;
			
			hostAvatar.mainTexture = avatar.IconTexture;
			
			if(hostAvatar.material == null)
			{
				Material newMaterial = new Material(hostAvatar.shader);
				newMaterial.mainTexture = hostAvatar.mainTexture;
				
				hostAvatar.material = newMaterial;
			}
			
			Color color = TeamColorsConfig.Instance.GetTeamColorByUID(hostTeamColorUID);
			
			if(hostAvatar.material == null)
			{
				Material newMaterial = new Material(hostAvatar.shader);
				newMaterial.mainTexture = hostAvatar.mainTexture;
				hostAvatar.material = newMaterial;
			}
			if(color != Color.white)
			{
				hostAvatar.material.SetColor( "_NewColorRootColor", color );
				hostColorSprite.color = color;
			}
			else
			{
				hostAvatar.material.SetColor("_NewColorRootColor", TeamColorsConfig.Instance.GetMainTeamColorData(Team.TEAM_1).color);
				hostColorSprite.color = TeamColorsConfig.Instance.GetMainTeamColorData(Team.TEAM_1).color;
			}
		}
		
		if(guestAvatar != null)
		{
			Avatar avatar = AvatarsConfig.Instance.GetAvatarByUID(guestAvatarUID);
			avatar.vip = false;
			
			guestAvatar.mainTexture = avatar.IconTexture;
			
			Color color = TeamColorsConfig.Instance.GetTeamColorByUID(guestTeamColorUID);

			if(guestAvatar.material == null)
			{
				Material newMaterial = new Material(guestAvatar.shader);
				newMaterial.mainTexture = guestAvatar.mainTexture;
				
				guestAvatar.material = newMaterial;
			}
			if(color != Color.white)
			{
				guestAvatar.material.SetColor( "_NewColorRootColor", color );
				guestColorSprite.color = color;
			}
			else
			{
				guestAvatar.material.SetColor("_NewColorRootColor", TeamColorsConfig.Instance.GetMainTeamColorData(Team.TEAM_2).color);
				guestColorSprite.color = TeamColorsConfig.Instance.GetMainTeamColorData(Team.TEAM_2).color;
			}
		}
	}
	
	public void ToggleEnemyFlow( bool hostHasCrown, bool guestHasCrown ) {
		if(hostCrown != null)
		{
			hostCrown.SetActive( hostHasCrown );
		}
		
		if(guestCrown != null)
		{
			guestCrown.SetActive( guestHasCrown );
		}
	}

	public void SetMenuSpriteWithName( string spritePath ) {
		if(backSprite != null)
		{
			// The current texture goes through TryUnloadTexture before UpdateTexture loads the one
			// at spritePath, and MakePixelPerfect then resizes the widget to that texture's size.
			ResourcesHelper.TryUnloadTexture(backSprite);
			ResourcesHelper.UpdateTexture(backSprite, spritePath);
			
			backSprite.MakePixelPerfect();
		}
	}
	
	public void SetMenuSprite( string iconPath ) {
		if(backSprite != null)
		{
			// Loads only when the icon is empty or its texture name differs from the path's file
			// name without extension. With iconPath "Icons/mode_a.png" and a loaded texture named
			// "mode_a", nothing is reloaded; with "mode_b" loaded, the old one is unloaded and
			// "mode_a" is loaded.
			if(iconEnteringTexture.mainTexture == null ||
			   (iconEnteringTexture.mainTexture != null && iconEnteringTexture.mainTexture.name != Path.GetFileNameWithoutExtension(iconPath)))
			{
				ResourcesHelper.TryUnloadTexture(iconEnteringTexture);
				ResourcesHelper.UpdateTexture(iconEnteringTexture, iconPath);
				iconEnteringTexture.MakePixelPerfect();
			}
		}
	}
	
	public void UpdateLoadingScreenAttributes() {
		ResourcesHelper.TryUnloadTexture(iconEnteringTexture);
	}

	public void SetMissionInstructions( string nameOfLoadingMode ) {
		// This label has no null check here, so it must be assigned before this is called.
		this.nameOfLoadingMode.text = nameOfLoadingMode;
	}

	public void SetMessage( string text ) {
		backLabel.text = text;
	}

	public void UpdateVendorBanners( bool screenActive, GameReference  game) {
		if(playersData	!= null) {
			// The switcher must be assigned whenever the players' panel is. Its ranked flag
			// changes only when the panel is shown with a game, so hiding the panel keeps the last
			// value.
			playersData.SetActive( screenActive );
			if (screenActive && game != null)
				versusIconsSwitcher.IsRanked = game.IsRanked;
		}
	}
	
	public void ShowProgessBar( bool screenActive ) {
		if(LoadingStaff != null) {
			LoadingStaff.SetActive( screenActive );
		}
	}
	
	public void ShowButtonQuit( bool screenActive ) {
		if(backFromGameScreen != null) {
			backFromGameScreen.SetActive( screenActive );
		}
	}
	
	public void ShowLevelProgress( bool screenActive ) {
		if(challengesBackground != null) {
			challengesBackground.SetActive( screenActive );
		}
	}
	
	public void ShowDisconnect( bool screenActive ) {
		if(enterToChallengeOrTutorialScreen != null) {
			enterToChallengeOrTutorialScreen.SetActive( screenActive );
		}
	}

	public void ShowAvatar( bool screenActive ) {
		if(backSpriteArabicGirl != null) {
			backSpriteArabicGirl.SetActive( screenActive );
		}
	}
	
	public void SetMissionTitle( string title ) {
		if(titleLabel != null) {
			titleLabel.text = title;
		}
	}


	/// <summary>
	/// t1 and t2 are team ids for host and guest; all four team widgets must be assigned. A game
	/// reference made from a set-up answer (NetworkController.OnGameCreated) carries none (0): that
	/// side keeps its picture and name.
	/// </summary>
	public void UpdateMissionStuff(int t1, int t2) {
		
		TeamConfig team = TeamsConfig.Instance.getTeamById(t1);
		if (team != null) {
			// The hard cast throws if the loaded asset is not a Texture2D, which would leave the
			// host's name and the guest's side unchanged.
			hostTeam.mainTexture = (Texture2D)ResourcesHelper.Load(team.largeIcon, typeof(Texture2D));
			hostTeamName.text = Localization.Localize(team.name);
		}
		
		team = TeamsConfig.Instance.getTeamById(t2);
		if (team != null) {
			guestTeam.mainTexture = (Texture2D)ResourcesHelper.Load(team.largeIcon, typeof(Texture2D));
			guestTeamName.text = Localization.Localize(team.name);
		}
	}	
	
	// Shows the current turn number of the game.
	public void PlayBoardingCall (GameReference game)
	{
		// Adds one to the stored turn number except in states 5 and 6. For example, turnNumber 3
		// shows "4" in state 1 and "3" in state 5.
		LabelTurn.text = (game.turnNumber + ((game.state == 6 || game.state == 5)? 0 : 1)).ToString();
	}

	// Shows the mode of the game and whether it is ranked.
	public void ShowHeroGreetings (GameReference game)
	{
		// The first flag is true only for game type 1; any other type value passes false.
		gameTypeIndicator.SetType(game.type == 1, game.IsRanked);
	}

	// Fills the stats of both players; a game reference made from a set-up answer carries no
	// opponent's profile, and the stats stay as they are.
	public void ShowLoadingScreenNpc (GameReference game)
	{
		PreferencesResponse prefs = game.OpponentPreferences;
		if (prefs == null) return;
		
		// With myIndex 1, the opponent's figures go to the guest widgets and the local stored
		// figures go to the host widgets. Any other index swaps the two sides. The rank number is
		// appended both to the localization key and to the icon path, so rank 3 reads the key
		// ending "_3" and loads the texture ending "ranking_Icon_3".
		if(game.myIndex == 1)
		{
			guestLevel.text = prefs.level.ToString();
			guestElo.text = prefs.elo.ToString();
			guestLoses.text = prefs.losses.ToString();
			guestWins.text = prefs.wins.ToString();
			guestRankName.text = Localization.Localize("LOBBY_GRID_LEVEL_NAME_HEAD_"+prefs.rank.ToString());
			guestRank.mainTexture = ResourcesHelper.Load("Texture/LobbyNew/Level/ranking_Icon_"+prefs.rank.ToString()) as Texture2D;
			
			// These host widgets show the local player's level, elo, losses, wins and rank, each
			// read from PlayerPrefsExt.
			hostLevel.text = PlayerPrefsExt.GetInt(PreferencesBaseGameKeys.LEVEL).ToString();
			hostElo.text = PlayerPrefsExt.GetInt(PreferencesBaseGameKeys.ELO).ToString();
			hostLoses.text = PlayerPrefsExt.GetInt(PreferencesBaseGameKeys.LOSES).ToString();
			hostWins.text = PlayerPrefsExt.GetInt(PreferencesBaseGameKeys.WINS).ToString();
			hostRankName.text = Localization.Localize("LOBBY_GRID_LEVEL_NAME_HEAD_"+PlayerPrefsExt.GetInt(PreferencesBaseGameKeys.RANK).ToString());
			hostRank.mainTexture = ResourcesHelper.Load("Texture/LobbyNew/Level/ranking_Icon_"+PlayerPrefsExt.GetInt(PreferencesBaseGameKeys.RANK).ToString()) as Texture2D;
		}
		else
		{
			hostLevel.text = prefs.level.ToString();
			hostElo.text = prefs.elo.ToString();
			hostLoses.text = prefs.losses.ToString();
			hostWins.text = prefs.wins.ToString();
			hostRankName.text = Localization.Localize("LOBBY_GRID_LEVEL_NAME_HEAD_"+prefs.rank.ToString());
			hostRank.mainTexture = ResourcesHelper.Load ("Texture/LobbyNew/Level/ranking_Icon_"+prefs.rank.ToString()) as Texture2D;
			
			// This mirrors the host branch above, so any new stat has to be added to both branches
			// and to both sides of each.
			guestLevel.text = PlayerPrefsExt.GetInt(PreferencesBaseGameKeys.LEVEL).ToString();
			guestElo.text = PlayerPrefsExt.GetInt(PreferencesBaseGameKeys.ELO).ToString();
			guestLoses.text = PlayerPrefsExt.GetInt(PreferencesBaseGameKeys.LOSES).ToString();
			guestWins.text = PlayerPrefsExt.GetInt(PreferencesBaseGameKeys.WINS).ToString();
			guestRankName.text = Localization.Localize("LOBBY_GRID_LEVEL_NAME_HEAD_"+PlayerPrefsExt.GetInt(PreferencesBaseGameKeys.RANK).ToString());
			guestRank.mainTexture = ResourcesHelper.Load("Texture/LobbyNew/Level/ranking_Icon_"+PlayerPrefsExt.GetInt(PreferencesBaseGameKeys.RANK).ToString()) as Texture2D;
		}
	}
}
