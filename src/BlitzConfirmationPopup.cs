/*
 * Fills the popup for an incoming blitz challenge. Here the local player takes the TEAM_2 colour
 * and the opponent's fallback colour is TEAM_1, the reverse of the popups for sent challenges.
 * Start plays the battle sound once. While the popup is enabled, an ACCEPT_FAILED event closes it
 * through the sibling ConfirmPopup. ShowFor sets the avatars, nicknames and texts, then passes the
 * ranked flag and game type to the versus icons and the game-type indicator.
 */
using System;
using UnityEngine;

public class BlitzConfirmationPopup : MonoBehaviour
{
	private GameReference opponent;

	public UITexture avatarMy;

	public UITexture avatarOpponent;

	public UILabel nicknameMy;

	public UILabel nicknameOpponent;

	public UILabel title;

	public UILabel description;

	public AudioClip soundBattle;

	public GameObject timer;

	public VersusIconsSwitcher versusIconsSwitcher;

	public GameTypeIndicator gameTypeIndicator;

	private string randomNick = "RandomNick";

	/// <summary>
	/// The key pair ending in 0 is used when the opponent id is 0, and the pair ending in 1
	/// otherwise.
	/// </summary>
	private string type0 = "RanksYouAreAfraid";

	private string description0 = "YourRandomNumberCloseBlitzSoOutYouChallenge";

	private string type1 = "RanksYouAreChallenged";

	private string description1 = "MyRandomNickChallengedYouTo";

	private void Start()
	{
		Audio.SoundManager.Instance.PlaySound(new Audio.Sound(this.soundBattle));
	}

	private void OnEnable()
	{
		EventBus.Subscribe("ACCEPT_FAILED", new Callback(this.Close));
	}

	private void OnDisable()
	{
		EventBus.Unsubscribe("ACCEPT_FAILED", new Callback(this.Close));
	}

	private void Close()
	{
		base.GetComponent<ConfirmPopup>().SM_ClosePopup();
	}

	public void HideTimer()
	{
		this.timer.SetActive(false);
	}

	public void ShowFor(GameReference opponent)
	{
		this.opponent = opponent;
		this.avatarMy.mainTexture = AvatarsConfig.Instance.GetCurrentAvatar().IconTexture;
		if (this.avatarMy.material == null)
		{
			Material material = new Material(this.avatarMy.shader);
			material.mainTexture = this.avatarMy.mainTexture;
			this.avatarMy.material = material;
		}
		this.avatarMy.material.SetColor("_InnerColor", TeamHelper.GetTeamColor(Team.TEAM_2));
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
			Color teamColorByUID = TeamColorsConfig.Instance.GetTeamColorByUID(this.opponent.OpponentTeamColor);
			// A white result from GetTeamColorByUID counts as no usable colour, so the opponent
			// takes TEAM_1's main colour.
			if (teamColorByUID != Color.white)
			{
				this.avatarOpponent.material.SetColor("_InnerColor", teamColorByUID);
			}
			else
			{
				this.avatarOpponent.material.SetColor("_InnerColor", TeamColorsConfig.Instance.GetMainTeamColorData(Team.TEAM_1).color);
			}
		}
		this.nicknameOpponent.text = (this.opponent.OpponentUID == 0) ? Localization.Localize(this.randomNick) : this.opponent.Name;
		this.nicknameMy.text = PlayerPrefsExt.GetString("CurrentPlayerName");
		// An opponent id of 0 (a random opponent) gets texts without the opponent's nickname. Both
		// labels are null-checked, so a prefab may leave either one out.
		if (this.opponent.OpponentUID == 0)
		{
			if (this.title != null)
			{
				this.title.text = Localization.Localize(this.type0);
			}
			if (this.description != null)
			{
				this.description.text = Localization.Localize(this.description0);
			}
		}
		else
		{
			if (this.title != null)
			{
				this.title.text = Localization.Localize(this.type1);
			}
			if (this.description != null)
			{
				this.description.text = string.Format(Localization.Localize(this.description1), this.opponent.Name);
			}
		}
		this.versusIconsSwitcher.IsRanked = this.opponent.IsRanked;
		// The first flag is true only when type equals 1; any other type value passes false.
		this.gameTypeIndicator.SetType(this.opponent.type == 1, this.opponent.IsRanked);
	}
}
