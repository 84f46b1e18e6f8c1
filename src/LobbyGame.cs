/*
 * Fills one lobby row's labels, team icons, crowns, waiting marker and opponent avatar from the
 * GameReference in game, and turns taps into play or profile requests. RefreshView runs every
 * update step in turn. UpdateTimeLabels redraws only the two time labels and leaves the icons
 * alone. Most of the behaviour depends on game.state: states 5 and 6 each show one crown, states
 * 0, 1 and 4 show the waiting icon, and the update label has its own text per state. A play tap
 * dispatches an event carrying game, so the row itself starts nothing.
 */
using UnityEngine;

/// <summary>
/// One lobby row for a match. Set game before calling RefreshView, because every step reads it,
/// including the opponent's Name.
/// </summary>
public class LobbyGame : MonoBehaviour
{
	public UILabel labelName;
	public UILabel labelCreateAt;
	public UILabel labelUpdateAt;
	public UILabel labelGameId;
	public GameReference game;

	public GameObject iconMy;
	public GameObject iconOpponent;

	public UISprite myCrown;
	public UISprite opponentCrown;
	public UISprite iconWaiting;

	public UITexture opponentAvatar;
	public VersusIconsSwitcher versusIconsSwitcher;
	public GameTypeIndicator gameTypeIndicator;

	/// <summary>
	/// These templates are passed to Localization.Localize as keys before formatting, so each
	/// string must match its entry in the localization table.
	/// </summary>
	private string lastOppMoveOwn = "Your last move was %@";
	private string lasOppMoveOpp = "Waiting for %@ to move since %@";
	private string lastOppAccepted = "Accepted invitation - please make your first move";

	public void RefreshView()
	{
		UpdateCreatedLabel();
		UpdateUpdatedLabel();
		UpdateNameLabel();
		ConfigureIcons();
		UpdateCrowns();
		UpdateOpponentAvatar();
		// Concatenating with an empty string turns the id into text.
		labelGameId.text = "" + this.game.Id;
		this.versusIconsSwitcher.IsRanked = this.game.IsRanked;

		// Any UIPanel on the row is removed at the end of each refresh, after the labels and icons
		// are set.
		if (this.GetComponent<UIPanel>() != null) {
			Destroy(this.GetComponent<UIPanel>());
		}

		// Type 1 is the quick game, as the setup screen chooses it.
		this.gameTypeIndicator.SetType (this.game.type == 1, this.game.IsRanked);
	}


	public void UpdateCrowns()
	{
		// All three markers are hidden first. A state outside 5, 6, 0, 1 and 4, such as 7 or 2,
		// then shows none, and a reused row drops its old marker.
		this.myCrown.gameObject.SetActive(false);
		this.opponentCrown.gameObject.SetActive(false);
		this.iconWaiting.gameObject.SetActive(false);

		if(this.game.state == 5){
			this.myCrown.gameObject.SetActive(true);
			this.opponentCrown.gameObject.SetActive(false);
		}
		else if(this.game.state == 6){
			this.myCrown.gameObject.SetActive(false);
			this.opponentCrown.gameObject.SetActive(true);
		}
		else if (this.game.state == 1 || this.game.state == 4 || this.game.state == 0){
			this.iconWaiting.gameObject.SetActive(true);
		}
	}

	public void UpdateTimeLabels()
	{
		UpdateCreatedLabel();
		UpdateUpdatedLabel();
	}


	private void ConfigureIcons()
	{
		// Team 0, or an id that TeamsConfig cannot find, falls back to the default sprite.
		// Otherwise the team's icon sprite is used, and the team is looked up a second time for
		// the assignment.
		if (this.game.team == 0 || TeamsConfig.Instance.getTeamById(this.game.team) == null) {
			this.iconMy.transform.Find("Icon").GetComponent<UISprite>().spriteName = "DefaultSliceMainIcon_icons";
		} else {
			this.iconMy.transform.Find("Icon").GetComponent<UISprite>().spriteName = TeamsConfig.Instance.getTeamById(this.game.team).icon;
		}

		if (this.game.opponentTeam == 0 || TeamsConfig.Instance.getTeamById(this.game.opponentTeam) == null) {
			this.iconOpponent.transform.Find("Icon").GetComponent<UISprite>().spriteName = "DefaultSliceMainIcon_icons";
		} else {
			this.iconOpponent.transform.Find("Icon").GetComponent<UISprite>().spriteName = TeamsConfig.Instance.getTeamById(this.game.opponentTeam).icon;
		}
		// Rotate adds to the current rotation instead of replacing it. Each call tilts the icons
		// by another whole 0 to 8 degrees about z, with mine and the opponent's turning opposite
		// ways. The integer Random.Range excludes its upper bound of 9.
		this.iconMy.transform.Rotate(new Vector3(0, 00, UnityEngine.Random.Range(0, 9)));
		this.iconOpponent.transform.Rotate(new Vector3(0, 00, -UnityEngine.Random.Range(0, 9)));
	}

	public void UpdateCreatedLabel()
	{
		// The created label always uses ts_created, whatever the state.
		this.labelCreateAt.text = string.Format(Localization.Localize(lastOppMoveOwn), StringFormatter.GetElapsedTimeLocalizedString(this.game.ts_created));
	}

	public void UpdateUpdatedLabel()
	{
		// Each listed state picks its own text. States 7 and 8 treat Result == 1 as a win, and the
		// wording swaps who moved between them: state 7 with Result 2 gives "You lost. %@ moved
		// %@" filled with Name and the elapsed ts_server. Any state not listed, such as 3 or 4,
		// falls through to the resigned text.
		switch (this.game.state) {
		case 5:
			this.labelUpdateAt.text = string.Format (Localization.Localize(lasOppMoveOpp), StringFormatter.GetElapsedTimeLocalizedString(this.game.ts_server));
			break;
		case 6:
			this.labelUpdateAt.text = string.Format (Localization.Localize(lastOppAccepted), StringFormatter.GetElapsedTimeLocalizedString(this.game.ts_server));
			break;
		case 1:
			this.labelUpdateAt.text = Localization.Localize("YOUR TURN");
			break;
		case 2:
			this.labelUpdateAt.text = Localization.Localize("Game cancelled");
			break;
		case 0:
			this.labelUpdateAt.text = Localization.Localize("Game failed");
			break;
		case 7:
			if(this.game.Result == 1){
				this.labelUpdateAt.text = string.Format(Localization.Localize ("You won. Moved %@"), StringFormatter.GetElapsedTimeLocalizedString(this.game.ts_server));
			} else {
				this.labelUpdateAt.text = string.Format (Localization.Localize ("You lost. %@ moved %@"), this.game.Name, StringFormatter.GetElapsedTimeLocalizedString(this.game.ts_server));
			}
			break;
		case 8:
			if(this.game.Result == 1){
				this.labelUpdateAt.text = string.Format (Localization.Localize ("You won. %@ moved %@"), this.game.Name, StringFormatter.GetElapsedTimeLocalizedString(this.game.ts_server));
			} else {
				this.labelUpdateAt.text = string.Format (Localization.Localize ("You lost. Moved %@"), StringFormatter.GetElapsedTimeLocalizedString(this.game.ts_server));
			}
			break;
		default:
			this.labelUpdateAt.text = string.Format (Localization.Localize("Resigned. Moved %@"), StringFormatter.GetElapsedTimeLocalizedString(game.ts_server));
			break;
		}
	}

	public void UpdateNameLabel()
	{
		this.labelName.text = game.Name;
		// State 0 replaces the name, but the name is read first.
		if (this.game.state == 0) {
			this.labelName.text = Localization.Localize("A new game");
		}
	}

	public void UpdateOpponentAvatar()
	{
		// The texture is assigned before the material check so that a newly made material copies
		// this avatar's texture.
		this.opponentAvatar.mainTexture = AvatarsConfig.Instance.GetAvatarByUID(game.OpponentAvatarUID).IconTexture;

		// A material is created only when none is assigned. Later calls reuse it and only retint
		// it, so the colour below is rewritten on every call.
		if (this.opponentAvatar.material == null) {
			var newMaterial = new Material(this.opponentAvatar.shader);
			newMaterial.mainTexture = this.opponentAvatar.mainTexture;
			this.opponentAvatar.material = newMaterial;
		}

		if (this.game.OpponentTeamColor != 0) {
			this.opponentAvatar.material.SetColor("_Color", TeamColorsConfig.Instance.GetTeamColorByUID(this.game.OpponentTeamColor));
		} else {
			// With no opponent team colour, any nonzero Result picks TEAM_2's color and zero picks
			// TEAM_1's.
			this.opponentAvatar.material.SetColor("_Color", this.game.Result != 0 ? (Color)TeamColorsConfig.Instance.GetMainTeamColorData(Team.TEAM_2).color : (Color)TeamColorsConfig.Instance.GetMainTeamColorData(Team.TEAM_1).color);
		}
	}

	public void SM_PlayGame()
	{
		// The tracking call runs before the dispatch, so the event is recorded whether or not
		// anything handles the play request.
		KontagentEventTracker.Instance.Track("play_local_opponent_match", new object[]{"play_local_opponent_match"});
		EventBus.Dispatch<GameReference>("play_local_opponent_match", game);
	}
	
	public void OnShowUserProfilePopupEvent()
	{
		// Only the opponent's UID is passed here; nothing in this method opens a popup or waits
		// for a reply.
		NetworkController.Instance.GetUserInfo(game.OpponentUID);
	}
}
