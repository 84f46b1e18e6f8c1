using Xunit;

/// <summary>The first commit's rules put back (issue 18), through the host's scenes.</summary>
public class RestoredTests : ServerTest
{
	[Fact]
	public void LeavingAMissionWithNoStarGivesItOneAndOpensTheNext()
	{
		var gui = StartMenu();
		RunUntil(() => ShopController.Instance.GetProduct("team_2_pirates") != null);
		gui.SM_ShowMissionsPack();
		gui.viewMissionsPacks.GetComponent<MissionPacksScreen>().missionContainer.transform.GetChild(0).GetComponent<ChallengePackPrefab>().SM_ButtonClicked();
		RunUntil(() => GlobalController.Instance.GetCurrentView() == "SubChallenges" && !gui.IsSubChallengesloading);
		gui.viewSubChallenges.GetComponent<ChallengesForm>().buttonNextMission.SendMessage("OnClick");
		PopupStack.CurrentPopup.GetComponent<TeacherChallenges>().SM_EnterChallenge();
		RunUntil(() => GameController.Instance != null && GameController.Instance.CurrentTurn != null);
		Assert.False(ChallengesConfigCacheManager.Instance.IsChallengeUnlocked(102));

		HUD.Instance.SM_Exit();

		Assert.Equal(1, ChallengesConfigCacheManager.Instance.GetChallengeStars(101));
		Assert.True(ChallengesConfigCacheManager.Instance.IsChallengeUnlocked(102));
	}
}
