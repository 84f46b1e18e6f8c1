/*
 * On each enable, puts the current avatar icon into the avatar widget and tints it with the own
 * team's color through _TintColor, first building a material from the widget's shader when none is
 * set.
 */
using UnityEngine;

public class SubmitVictoryPopup : MonoBehaviour
{
	public UITexture avatar;

	private void OnEnable()
	{
		Texture mainTexture = AvatarsConfig.Instance.GetCurrentAvatar().IconTexture;
		Color color = TeamHelper.GetTeamColor(GameController.Instance.OwnTeam);
		this.avatar.mainTexture = mainTexture;
		if (this.avatar.material == null)
		{
			Material material = new Material(this.avatar.shader);
			material.mainTexture = this.avatar.mainTexture;
			this.avatar.material = material;
		}
		this.avatar.material.SetColor("_TintColor", color);
	}
}
