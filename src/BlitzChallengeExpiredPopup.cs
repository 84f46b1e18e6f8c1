/*
 * Fills a popup for an expired blitz challenge from a GameReference. The local player's side gets
 * the current avatar tinted with the TEAM_1 colour and the nickname stored in PlayerPrefsExt. The
 * opponent's side gets the opponent's avatar and nickname. Both labels then receive localized
 * texts, with the description formatted with the opponent's name. Each avatar material is built
 * only if the widget has none, so later ShowFor calls reuse it and only set its inner colour.
 */
using UnityEngine;

public class BlitzChallengeExpiredPopup : MonoBehaviour
{
	private GameReference opponent;

	public UITexture avatarMy;

	public UITexture avatarOpponent;

	public UILabel nicknameMy;

	public UILabel nicknameOpponent;

	public UILabel title;

	public UILabel description;

	/// <summary>
	/// These are localization keys, not display text; each one goes through Localization.Localize
	/// before it reaches a label.
	/// </summary>
	private string randomNick = "RandomNick";

	private string type = "RanksExpired";

	private string description1 = "MyRandomNickChallengedYouTo";

	public void ShowFor(GameReference opponent)
	{
		this.opponent = opponent;
		this.avatarMy.mainTexture = AvatarsConfig.Instance.GetCurrentAvatar().IconTexture;
		if (this.avatarMy.material == null)
		{
			// The material is built from the widget's own shader and the texture just assigned.
			Material material = new Material(this.avatarMy.shader);
			material.mainTexture = this.avatarMy.mainTexture;
			this.avatarMy.material = material;
		}
		this.avatarMy.material.SetColor("_InnerColor", TeamHelper.GetTeamColor(Team.TEAM_1));
		// An opponent id of 0 is treated as an opponent without a profile: avatar UID -1, the localized
		// placeholder nickname, and no inner colour set.
		if (this.opponent.OpponentUID == 0)
		{
			this.avatarOpponent.mainTexture = AvatarsConfig.Instance.GetAvatarByUID(-1).IconTexture;
		}
		else
		{
			this.avatarOpponent.mainTexture = AvatarsConfig.Instance.GetAvatarByUID(this.opponent.OpponentAvatarUID).IconTexture;
		}
		if (this.avatarOpponent.material == null)
		{
			Material material2 = new Material(this.avatarOpponent.shader);
			material2.mainTexture = this.avatarOpponent.mainTexture;
			this.avatarOpponent.material = material2;
		}
		if (this.opponent.OpponentUID != 0)
		{
			// A white result from GetTeamColorByUID counts as no usable colour, so the opponent
			// falls back to the main TEAM_2 colour.
			Color teamColorByUID = TeamColorsConfig.Instance.GetTeamColorByUID(this.opponent.OpponentTeamColor);
			if (teamColorByUID != Color.white)
			{
				this.avatarOpponent.material.SetColor("_InnerColor", teamColorByUID);
			}
			else
			{
				this.avatarOpponent.material.SetColor("_InnerColor", TeamColorsConfig.Instance.GetMainTeamColorData(Team.TEAM_2).color);
			}
		}
		this.nicknameOpponent.text = (this.opponent.OpponentUID == 0) ? Localization.Localize(this.randomNick) : this.opponent.Name;
		this.nicknameMy.text = PlayerPrefsExt.GetString("CurrentPlayerName");
		this.title.text = Localization.Localize(this.type);
		this.description.text = string.Format(Localization.Localize(this.description1), this.opponent.Name);
	}
}
