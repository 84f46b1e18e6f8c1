/*
 * Shows one unseen-game entry: the opponent's name and avatar, the count of unseen games, and a
 * message chosen by game.state. The player can then dismiss the entry or open the match.
 * Dismissing passes the game id to CleanupUnseen, removes the game from NetworkController's shared
 * unseenGames list and dispatches onInitMessagesList.
 */
using UnityEngine;

public class LobbyUnseenGame : MonoBehaviour
{
	public UILabel labelName;
	public GameReference game;
	public int UnseenGamesCounter;
	public Indicator indicator;
	public UITexture opponentAvatar;
	public UILabel infoLabel;
	public VersusIconsSwitcher versusIconsSwitcher;

	private string lastOppMoveOpp = "%@ ended a game, please take a look";
	private string lastOppMoveOwn = "%@ invited you to play a game";

	public void RefreshUnseenView()
	{

		UpdateNameLabel();
		UpdateOpponentAvatar();
		UpdateUnseenCount();

		// State 6 gets the invitation text and states 5, 7 and 8 get the ended-game text. Any
		// other state leaves infoLabel unchanged.
		if(this.game.state == 6)
		{
			this.infoLabel.text = string.Format(Localization.Localize(this.lastOppMoveOwn), this.game.Name);
		}

		if(this.game.state == 5 || this.game.state == 8 || this.game.state == 7)
		{
			this.infoLabel.text = string.Format(Localization.Localize(this.lastOppMoveOpp), this.game.Name);
		}

		if (this.GetComponent<UIPanel>() != null) {
			Destroy(this.GetComponent<UIPanel>());
		}
		this.versusIconsSwitcher.IsRanked = this.game.IsRanked;
	}

	public void UpdateUnseenCount()
	{
		// The count is the size of the shared unseenGames list, not a value of this game. At
		// exactly 1 the indicator is hidden, and nothing in this method shows it again for other
		// counts.
		this.indicator.LablelValue = NetworkController.Instance.unseenGames.size;

		if(this.indicator.LablelValue == 1)
			this.indicator.gameObject.SetActive(false);
	}

	public void UpdateNameLabel()
	{
		this.labelName.text = game.Name;
		if (this.game.state == 0) {
			this.labelName.text = Localization.Localize("A new game");
		}
	}

	public void UpdateOpponentAvatar()
	{
		this.opponentAvatar.mainTexture = AvatarsConfig.Instance.GetAvatarByUID(game.OpponentAvatarUID).IconTexture;

		if (this.opponentAvatar.material == null) {
			var newMaterial = new Material(this.opponentAvatar.shader);
			newMaterial.mainTexture = this.opponentAvatar.mainTexture;
			this.opponentAvatar.material = newMaterial;
		}

		if (this.game.OpponentTeamColor != 0) {
			this.opponentAvatar.material.SetColor("_Color", TeamColorsConfig.Instance.GetTeamColorByUID(this.game.OpponentTeamColor));
		} else {
			this.opponentAvatar.material.SetColor("_Color", this.game.Result != 0 ? (Color)TeamColorsConfig.Instance.GetMainTeamColorData(Team.TEAM_2).color : (Color)TeamColorsConfig.Instance.GetMainTeamColorData(Team.TEAM_1).color);
		}
	}

	public void SM_ClearUnseen()
	{
		NetworkController.Instance.CleanupUnseen(game.Id);
		
		// The game leaves the local list right after CleanupUnseen. The event is dispatched last,
		// so the list is already without this game when the event fires.
		NetworkController.Instance.unseenGames.Remove(game);

		EventBus.Dispatch("onInitMessagesList");
	}

	public void SM_PlayGame()
	{
		EventBus.Dispatch<GameReference>( "play_local_opponent_match", game );
	}

}
