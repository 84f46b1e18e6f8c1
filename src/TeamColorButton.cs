/*
 * Toggle button for one team color that saves the choice when activated. Setting TeamColor paints
 * the sprite and checks the toggle when the uid matches either team's stored encrypted color, and
 * activation stores the uid under the key of the color's own team.
 */
using UnityEngine;

public class TeamColorButton : MonoBehaviour
{
	private TeamColor teamColor;

	public UISprite colorSprite;

	public UISprite frameSprite;

	public UISprite okSprite;

	public TeamColor TeamColor
	{
		get
		{
			return this.teamColor;
		}
		set
		{
			this.teamColor = value;
			this.colorSprite.color = this.teamColor.color;
			// Checked on a match with either team's stored color, so uids must differ across both
			// teams for only the right buttons to show checked.
			base.gameObject.GetComponent<UIToggle>().value = (this.teamColor.uid == PlayerPrefsExt.GetEncryptedInt("TEAM_1_COLORS") || this.teamColor.uid == PlayerPrefsExt.GetEncryptedInt("TEAM_2_COLORS"));
		}
	}

	public void Lock()
	{
		base.collider.enabled = false;
	}

	public void Unlock()
	{
		base.collider.enabled = true;
	}

	public void SM_OnActivate(bool activate)
	{
		if (activate)
		{
			if (this.teamColor.team == Team.TEAM_1)
			{
				PlayerPrefsExt.SetEncryptedInt("TEAM_1_COLORS", this.teamColor.uid);
			}
			if (this.teamColor.team == Team.TEAM_2)
			{
				PlayerPrefsExt.SetEncryptedInt("TEAM_2_COLORS", this.teamColor.uid);
			}
			// Set even when the color's team is neither TEAM_1 nor TEAM_2 and nothing was stored.
			NetworkController.IsProfileDirty = true;
		}
	}
}
