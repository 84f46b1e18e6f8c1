using UnityEngine;
using Xunit;

public class MissionTests : ServerTest
{
	static ChallengesConfigCacheManager Missions { get { return ChallengesConfigCacheManager.Instance; } }

	/// <summary>From the host's start, the player opens the packs screen and taps the shipped pack's row.</summary>
	ChallengesForm OpenMissionMap()
	{
		System.Console.SetOut(new System.IO.StreamWriter("/tmp/i22.log") { AutoFlush = true });
		server.AddProduct(2, "team_2_pirates", "deck", 120, 0, 0, 1);
		var gui = SignIn("Ann");
		RunUntil(() => ShopController.Instance.GetProduct("team_2_pirates") != null);
		gui.SM_ShowMissionsPack();
		var rows = gui.viewMissionsPacks.GetComponent<MissionPacksScreen>().missionContainer.transform;
		RunUntil(() => rows.childCount > 0);
		System.Console.WriteLine("view " + GlobalController.Instance.GetCurrentView() + " sku " + TeamsConfig.Instance.GetTeamSetup(1).sku + " products " + string.Join(",", System.Array.ConvertAll(ShopController.Instance.currentInventory.products, p => p.sku + ":" + p.quantity)));
		rows.GetChild(0).GetComponent<ChallengePackPrefab>().SM_ButtonClicked();
		RunUntil(() => GlobalController.Instance.GetCurrentView() == "SubChallenges" && !gui.IsSubChallengesloading);
		return gui.viewSubChallenges.GetComponent<ChallengesForm>();
	}

	/// <summary>The player taps the map's next-mission button and enters the mission from its teacher popup.</summary>
	static void EnterNextMission(ChallengesForm map)
	{
		map.buttonNextMission.SendMessage("OnClick");
		PopupStack.CurrentPopup.GetComponent<TeacherChallenges>().SM_EnterChallenge();
		RunUntil(() => GameController.Instance != null && GameController.Instance.CurrentTurn != null);
		PlayerLoop.RunFrames(60);
	}

	static Tile At(int q, int r) { return GridManager.Instance.Grid.GetTileByGridPosition(q, r); }

	/// <summary>A tap on the tile, as GridManager reports it, then frames until the action has played.</summary>
	static void Tap(int q, int r)
	{
		MessageManager.SendWithArgument(EventNames.OnUnitSelect, At(q, r));
		PlayerLoop.RunFrames(60);
	}

	static string[] Markers(ChallengesForm form)
	{
		var names = new string[form.missionsContainer.transform.childCount];
		for (int i = 0; i < names.Length; i++)
		{
			var marker = form.missionsContainer.transform.GetChild(i);
			names[i] = marker.name + " " + marker.GetComponent<MissionPassedPrefab>().Challenge.uid;
		}
		return names;
	}

	[Fact]
	public void ThePackOpensItsMapAndItsFirstMissionIsWonWithItsStarsAndRewardAndOpensTheNext()
	{
		var map = OpenMissionMap();
		Assert.Equal(new[] { "missionOpenedPrefab(Clone) 101", "missionTreasureClosePrefab(Clone) 102" }, Markers(map));

		EnterNextMission(map);
		Assert.Equal(GameMode.Challenge, GameController.gameMode);
		System.Console.WriteLine("popup " + PopupStack.CurrentPopup + " units " + string.Join(",", BaseUnit.GetAllUnits().ConvertAll(u => u.name + u.team + "@" + u.GetTile()?.Location.q + "," + u.GetTile()?.Location.r + " hp" + u.CurrentHealth)) + " locked " + HUD.IsInputLocked + " team " + GameController.Instance.CurrentTeam);
		Tap(1, 2);
		System.Console.WriteLine("sel " + GameController.Instance.SelectedUnit);
		Tap(2, 2); Tap(2, 2); Tap(3, 2);
		System.Console.WriteLine("popup " + PopupStack.CurrentPopup + " units " + string.Join(",", BaseUnit.GetAllUnits().ConvertAll(u => u.name + u.team + "@" + u.GetTile()?.Location.q + "," + u.GetTile()?.Location.r + " hp" + u.CurrentHealth)) + " locked " + HUD.IsInputLocked);

		Assert.Equal(GameState.Won, GameController.Instance.CurrentGameState);
		Assert.Equal(3, Missions.GetChallengeStars(101));
		Assert.True(Missions.IsChallengeUnlocked(102));
	}
}
