/*
 * On each enable, shows the player's own team store picture, loaded from resources, in
 * teamTexture.
 */
using UnityEngine;

public class ControllInfoDeck : MonoBehaviour
{
	public UITexture teamTexture;

    public void OnEnable()
    {
        TeamConfig teamConfig = TeamsConfig.Instance.getTeamById(TeamHelper.GetTeamIdFromTeam(GameController.Instance.OwnTeam));
        teamTexture.mainTexture = (Texture2D)ResourcesHelper.Load(teamConfig.storePicture, typeof(Texture2D));
    }
}
