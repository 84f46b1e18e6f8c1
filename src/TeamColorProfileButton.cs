/*
 * Shows a team color exactly as TeamColorButton does, but activation stores nothing: it sends the
 * TeamColor in a NotifySelectColor message for a listener to handle. Lock and Unlock turn the
 * collider off and on to block or allow clicks.
 */
using UnityEngine;

public class TeamColorProfileButton : MonoBehaviour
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
			MessageController.SendMessage("NotifySelectColor", this.teamColor);
		}
	}
}
