/*
 * Lets the player choose a color for each of two teams and stores the choices as encrypted player
 * prefs. On enable it seeds each team's pref with the config's main color when the stored value is
 * zero. It then fills the fixed buttons from the config lists and subscribes to color-select
 * notifications until disabled. Each notification is routed into the host or guest slot by its
 * team. Accepting saves both slots, flags the profile dirty, triggers the preferences reaction and
 * uploads the profile.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChangeColorPopup : MonoBehaviour
{
	public TeamColorsConfig config;

	public TeamColorProfileButton mainHostColorSprite;

	public TeamColorProfileButton mainGuestColorSprite;

	public List<TeamColorProfileButton> hostColorSprites = new List<TeamColorProfileButton>();

	public List<TeamColorProfileButton> guestColorSprites = new List<TeamColorProfileButton>();

	private TeamColor selectedHostColor;

	private TeamColor selectedGuestColor;

	private Product buyingProduct;

	public void OnEnable()
	{
		Init(TeamColorsConfig.Instance);
		Sollavia.RPCHandlersController.AddReaction<TeamColor>("NotifySelectColor", OnNotifySelectColor);
	}

	public void OnDisable()
	{
		Sollavia.RPCHandlersController.RemoveReaction<TeamColor>("NotifySelectColor", OnNotifySelectColor);
	}

	public void OnNotifySelectColor(TeamColor teamColor)
	{
		// A color whose team is neither TEAM_1 nor TEAM_2 changes neither slot.
		if (teamColor.team == Team.TEAM_1)
		{
			selectedHostColor = teamColor;
		}
		if (teamColor.team == Team.TEAM_2)
		{
			selectedGuestColor = teamColor;
		}
	}

	public void Init(TeamColorsConfig config)
	{
		this.config = config;
		// A stored zero counts as unset, so the main color's uid is written as the default.
		if (PlayerPrefsExt.GetEncryptedInt("TEAM_1_COLORS") == 0)
		{
			PlayerPrefsExt.SetEncryptedInt("TEAM_1_COLORS", this.config.GetMainTeamColorData(Team.TEAM_1).uid);
		}
		if (PlayerPrefsExt.GetEncryptedInt("TEAM_2_COLORS") == 0)
		{
			PlayerPrefsExt.SetEncryptedInt("TEAM_2_COLORS", this.config.GetMainTeamColorData(Team.TEAM_2).uid);
		}
		InitControls();
	}

	private void InitControls()
	{
		mainHostColorSprite.TeamColor = config.GetMainTeamColorData(Team.TEAM_1);
		mainGuestColorSprite.TeamColor = config.GetMainTeamColorData(Team.TEAM_2);
		List<TeamColor> hostColors = config.GetTeamColorsList(Team.TEAM_1);
		List<TeamColor> guestColors = config.GetTeamColorsList(Team.TEAM_2);
		int num = 0;
		// Buttons are matched to config colors by position, so each config list needs at least as
		// many entries as there are buttons, or the indexing throws.
		foreach (TeamColorProfileButton hostColorSprite in hostColorSprites)
		{
			hostColorSprite.TeamColor = hostColors[num];
			num++;
		}
		num = 0;
		foreach (TeamColorProfileButton guestColorSprite in guestColorSprites)
		{
			guestColorSprite.TeamColor = guestColors[num];
			num++;
		}
	}

	public void OnAcceptChangesEvent()
	{
		PlayerPrefsExt.SetEncryptedInt("TEAM_2_COLORS", selectedGuestColor.uid);
		PlayerPrefsExt.SetEncryptedInt("TEAM_1_COLORS", selectedHostColor.uid);
		PlayerPrefsExt.Save();
		NetworkController.IsProfileDirty = true;
		// The profile screen re-reads the saved preferences on this event.
		Sollavia.RPCHandlersController.ExecuteReaction(Consts.PREFERENCES);
		NetworkController.Instance.UpdateProfile();
		PopupStack.Instance.ClosePopUp();
	}
}
