/*
 * Shows one free team's store picture and unlock text and forwards taps to the team selection
 * form. OnEnable refreshes the text only once SetFreeTeamConfig has stored a config, because
 * UpdateUnlockState reads it.
 */
using UnityEngine;

public class FreeTeamPrefab : MonoBehaviour
{
	public SelectTeamForm stf;

	TeamConfig _teamConfig;

	public void OnEnable()
	{
		if (_teamConfig != null)
		{
			UpdateUnlockState();
		}
	}

	public void SetFreeTeamConfig(TeamConfig teamConfig)
	{
		_teamConfig = teamConfig;
		gameObject.GetComponentInChildren<UITexture>().mainTexture = (Texture2D)ResourcesHelper.Load(teamConfig.storePicture, typeof(Texture2D));
		UpdateUnlockState();
	}

	public void UpdateUnlockState()
	{
		gameObject.GetComponentInChildren<UILabel>().text = Localization.Localize(_teamConfig.FreeToUnlockText);
	}

	public void SM_ShowInfo()
	{
		stf.OnTeamDeckClicked(_teamConfig);
	}
}
