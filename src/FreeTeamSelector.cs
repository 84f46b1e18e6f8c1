/*
 * Sends the team currently shown in the sibling TeamDescriptionPopup to the server, either as a
 * trial or as the chosen free team.
 */
using UnityEngine;

public class FreeTeamSelector : MonoBehaviour
{
	public void SM_TryTeam()
	{
		TeamConfig teamConfig = gameObject.GetComponent<TeamDescriptionPopup>().GetCurrentTeam();
		ClientCommandQueue.AddRequest<TeamConfig>(Protocol.FreeTeamTry, teamConfig);
	}

	public void SM_ChooseTeam()
	{
		TeamConfig teamConfig = gameObject.GetComponent<TeamDescriptionPopup>().GetCurrentTeam();
		ClientCommandQueue.AddRequest<TeamConfig>(Protocol.FreeTeamSelected, teamConfig);
	}
}
