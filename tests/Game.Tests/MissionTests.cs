/*
 * Plays the missions and tutorials a player reaches from the menu's mission packs: opening the
 * pack's map, entering missions through their popups, and winning, losing and leaving them. It
 * also checks the stars, rewards and completed tutorials that ChallengesConfigCacheManager and
 * TutorialsConfigCacheManager keep. Helpers repeat MatchTests' taps and wait until a game
 * controller has a turn before acting.
 */
using UnityEngine;
using Xunit;

public class MissionTests : ServerTest
{
	static ChallengesConfigCacheManager Missions { get { return ChallengesConfigCacheManager.Instance; } }

	/// <summary>From the host's start (or the menu given), the player opens the packs screen once the shop's catalogue is in, and taps the shipped pack's row.</summary>
	ChallengesForm OpenMissionMap(GUIController gui = null)
	{
		gui = gui ?? StartMenu();
		// The packs screen is opened only once the shop's catalogue has the product, and the
		// shipped data must give exactly one pack row.
		RunUntil(() => ShopController.Instance.GetProduct("team_2_pirates") != null);
		gui.SM_ShowMissionsPack();
		var rows = gui.viewMissionsPacks.GetComponent<MissionPacksScreen>().missionContainer.transform;
		Assert.Equal(1, rows.childCount);
		rows.GetChild(0).GetComponent<ChallengePackPrefab>().SM_ButtonClicked();
		RunUntil(() => GlobalController.Instance.GetCurrentView() == "SubChallenges" && !gui.IsSubChallengesloading);
		return gui.viewSubChallenges.GetComponent<ChallengesForm>();
	}

	/// <summary>The player taps the map's next-mission button and enters the mission from its teacher popup.</summary>
	static void EnterNextMission(ChallengesForm map)
	{
		map.buttonNextMission.SendMessage("OnClick");
		// The next-mission button opens a teacher popup, and entering from it loads the mission's
		// game.
		PopupStack.CurrentPopup.GetComponent<TeacherChallenges>().SM_EnterChallenge();
		RunUntilLoaded();
	}

	static void RunUntilLoaded()
	{
		// A controller with a current turn marks the game as loaded, and sixty more frames let its
		// opening settle.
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

	/// <summary>Mission 101: the player's knight steps beside the AI's and strikes it down.</summary>
	static void WinTheFirstMission()
	{
		Tap(1, 2); Tap(2, 2);
		Tap(2, 2); Tap(3, 2);
	}

	/// <summary>After the first mission is won, the player taps the submit button and goes on to the next tutorial by the victory screen's next button.</summary>
	void ToTheNextTutorial()
	{
		EnterNextMission(OpenMissionMap());
		WinTheFirstMission();
		HUD.Instance.SM_SubmitTurn();
		PopupStack.CurrentPopup.transform.Find("next").SendMessage("OnClick");
		// The next tutorial counts as loaded once the mode is Tutorial and both the game
		// controller and TutorialAI exist.
		RunUntil(() => GameController.gameMode == GameMode.Tutorial && GameController.Instance != null && TutorialAI.Instance != null);
		PlayerLoop.RunFrames(60);
	}

	static string[] Markers(ChallengesForm form)
	{
		var names = new string[form.missionsContainer.transform.childCount];
		for (int i = 0; i < names.Length; i++)
		{
			var marker = form.missionsContainer.transform.GetChild(i);
			// Each marker is named by its prefab's clone name plus the mission uid, so a marker's
			// state and mission are compared as one string.
			names[i] = marker.name + " " + marker.GetComponent<MissionPassedPrefab>().Challenge.uid;
		}
		return names;
	}

	[Fact]
	public void TheTeamSelectionsTryOnTeamTwoOpensItsMissions()
	{
		var gui = SignIn("Trier");
		gui.SM_ShowSetupForm();
		RunUntil(() => GlobalController.Instance.GetCurrentView() == "SelectTeam");
		var select = gui.viewSelectTeam.GetComponent<SelectTeamForm>();
		// The grid's second team is shown and tried, which opens that team's map with treasure
		// mission 201 open.
		select.grid.transform.GetChild(1).GetComponent<FreeTeamPrefab>().SM_ShowInfo();
		select.infoHolder.GetComponentInChildren<FreeTeamSelector>().SM_TryTeam();

		Assert.True(RunUntil(() => GlobalController.Instance.GetCurrentView() == "SubChallenges" && !gui.IsSubChallengesloading));
		Assert.Equal(new[] { "missionTreasureOpenPrefab(Clone) 201" }, Markers(gui.viewSubChallenges.GetComponent<ChallengesForm>()));
	}

	[Fact]
	public void ThePackOpensItsMapWhoseFirstMissionIsWonWithItsStarsAndRewardAndOpensTheNext()
	{
		var map = OpenMissionMap();
		// A fresh map shows mission 101 open and mission 102's treasure closed.
		Assert.Equal(new[] { "missionOpenedPrefab(Clone) 101", "missionTreasureClosePrefab(Clone) 102" }, Markers(map));

		EnterNextMission(map);
		Assert.Equal(GameMode.Challenge, GameController.gameMode);
		WinTheFirstMission();

		Assert.Equal(GameState.Won, GameController.Instance.CurrentGameState);
		// Winning the first mission gives three stars, worth 40 gold and 20 tput.
		Assert.Equal(3, Missions.GetChallengeStars(101));
		var reward = Missions.GetChallengeByUID(101).challengeReward.challengeExtraReward;
		Assert.Equal((40, 20), (reward.gold, reward.tput));
		GameController.Instance.OnMainButtonClick();
		// Going back to the map marks 101 passed and opens 102's treasure.
		RunUntil(() => Application.loadedLevelName == GameHost.MainScene && GUIController.Instance.viewSubChallenges.activeInHierarchy);
		Assert.Equal(new[] { "missionPassedPrefab(Clone) 101", "missionTreasureOpenPrefab(Clone) 102" }, Markers(GUIController.Instance.viewSubChallenges.GetComponent<ChallengesForm>()));
	}

	[Fact]
	public void TheRewardClaimedOnceThePacksMissionsAreWonIsTheTreasuresCoinsTheServerGives()
	{
		var map = OpenMissionMap(SignIn("Anna"));
		EnterNextMission(map);
		WinTheFirstMission();
		GameController.Instance.OnMainButtonClick();
		// The map's mentor popup opens after the win. The test also waits until no Request
		// component is left on the NetworkController, so the balance read next comes after any
		// pending request.
		RunUntil(() => PopupStack.popupsOpen && PopupStack.CurrentPopup.GetComponent<MissionMapMentorPopup>() != null);
		RunUntil(() => NetworkController.Instance.GetComponent<Request>() == null);
		int coins = PlayerPrefsExt.GetEncryptedInt("userCoins");

		PopupStack.CurrentPopup.GetComponent<MissionMapMentorPopup>().SM_ClaimReward();

		// Mission 102's three stars in the pack data: 15 + 15 + 30 coins.
		Assert.True(RunUntil(() => PopupStack.popupsOpen && PopupStack.CurrentPopup.GetComponent<RewardPopupController>() != null));
		Assert.Equal("60", PopupStack.CurrentPopup.GetComponent<RewardPopupController>().description.text);
		Assert.Equal(3, Missions.GetChallengeStars(102));

		// The coins are the server's: they outlast the profile the player's going back uploads (its own count), the shop's balance shows them, and the next start signs in with them.
		GUIController.Instance.SM_OnBack();
		Assert.True(RunUntil(() => !NetworkController.IsProfileDirty));
		ShopController.Instance.UpdateNow();
		Assert.True(RunUntil(() => ShopController.Instance.currentInventory.coins == coins + 60));
		// RestartPlayer starts over, and signing in on the next start must bring back the same
		// coin count.
		RestartPlayer();
		StartMenu();
		Assert.True(RunUntil(() => PlayerPrefsExt.GetEncryptedInt("userCoins") == coins + 60));
	}

	[Fact]
	public void TheFirstMissionIsLostWhenThePlayerEndsTheTurnBesideTheAIsKnightWhichStrikesFirst()
	{
		EnterNextMission(OpenMissionMap());
		// The knight ends the turn at (2,2), beside the AI's knight, which strikes first over the
		// 300 frames and kills it, so the mission is lost.
		Tap(1, 2); Tap(2, 2);

		GameController.Instance.OnMainButtonClick();
		PlayerLoop.RunFrames(300);

		Assert.True(At(2, 2).GetUnit().IsDead);
		Assert.Equal(GameState.Lost, GameController.Instance.CurrentGameState);
	}

	[Fact]
	public void AfterTheFirstMissionTheNextTutorialShowsItsStepRefusesAnotherMoveAcceptsTheScriptedAttackAndCompletes()
	{
		ToTheNextTutorial();
		var knight = At(1, 2).GetUnit();
		var enemy = At(2, 2).GetUnit();
		// Dismissing the welcome mentor brings up the tutorial's attack step and its pointer on
		// the knight's tile.
		Object.FindObjectOfType<WelcomeMessageMentor>().SendMessage("SM_Continue");
		PlayerLoop.RunFrames(30);
		Assert.Equal("tutorial_1_attack", HUD.Instance.speechBoard.GetComponentInChildren<UILabel>().text);
		Assert.Contains(At(1, 2).GetUnits(), unit => unit is UnitPointer);

		// A move to (0,2) is off the script and leaves the knight in place; a tap on the enemy at
		// (2,2) is the scripted attack.
		Tap(1, 2); Tap(0, 2);
		Assert.Same(At(1, 2), knight.GetTile());
		Tap(2, 2);

		Assert.True(enemy.IsDead);
		Assert.Equal(GameState.Won, GameController.Instance.CurrentGameState);
		Assert.True(TutorialsConfigCacheManager.Instance.IsCompleted(1));
	}

	[Fact]
	public void LeavingAMissionWithNoStarGivesItOne()
	{
		EnterNextMission(OpenMissionMap());
		// Leaving through the HUD at once still records one star and unlocks mission 102.
		HUD.Instance.LeaveGameByRecipientEvent();

		Assert.Equal(1, Missions.GetChallengeStars(101));
		Assert.True(Missions.IsChallengeUnlocked(102));
	}

	[Fact]
	public void APassedMissionsRewardTappedOnTheMapShowsTheTeachersRewardPreview()
	{
		EnterNextMission(OpenMissionMap());
		HUD.Instance.LeaveGameByRecipientEvent();
		RunUntil(() => Application.loadedLevelName == GameHost.MainScene && GUIController.Instance.viewSubChallenges.activeInHierarchy);
		var map = GUIController.Instance.viewSubChallenges.GetComponent<ChallengesForm>();
		// The passed marker's reward click opens a clone of the map's teacher reward preview
		// prefab.
		map.missionsContainer.GetComponentInChildren<MissionPassedPrefab>().SM_ClaimRewardClick();

		Assert.Equal(map.teacherChallengeRewardPreview.name + "(Clone)", PopupStack.CurrentPopup.name);
	}

	[Fact]
	public void LeavingAPlainTutorialLeavesItUncompleted()
	{
		ToTheNextTutorial();
		// Leaving the tutorial, unlike winning it, does not mark tutorial 1 completed.
		HUD.Instance.LeaveGameByRecipientEvent();

		Assert.False(TutorialsConfigCacheManager.Instance.IsCompleted(1));
	}

	[Fact]
	public void StarsKeepTheBestResultAndTheRewardCoversOnlyTheStarsNewlyWon()
	{
		// SetTutorialStars writes into this same reward object, so it is read again after each
		// call.
		var reward = Missions.GetChallengeByUID(101).challengeReward.challengeExtraReward;

		Missions.SetTutorialStars(101, 1);
		// One star is worth 10 gold and 5 tput.
		Assert.Equal((10, 5), (reward.gold, reward.tput));

		Missions.SetTutorialStars(101, 3);
		// Raising to three stars pays only stars two and three: 30 and 15, which with the first
		// star's 10 and 5 make the 40 and 20 of a three-star win.
		Assert.Equal((30, 15), (reward.gold, reward.tput));

		// A lower result keeps the best of three and pays nothing.
		Missions.SetTutorialStars(101, 2);
		Assert.Equal(3, Missions.GetChallengeStars(101));
		Assert.Equal((0, 0), (reward.gold, reward.tput));

		// Reloading the stored stars keeps 101's three and gives 102, never played, zero.
		Missions.LoadTutorialStars();
		Assert.Equal(3, Missions.GetChallengeStars(101));
		Assert.Equal(0, Missions.GetChallengeStars(102));
	}

	[Fact]
	public void CompletedTutorialCountCountsEachTutorialOnceAndIsKept()
	{
		var tutorials = TutorialsConfigCacheManager.Instance;

		tutorials.MarkCompleted(1);
		tutorials.MarkCompleted(1);
		// The second MarkCompleted of the same tutorial adds nothing, and the count survives a
		// reload.
		tutorials.LoadCompletedTutorials();

		Assert.Equal(1, tutorials.GetCompletedCount());
		Assert.True(tutorials.IsCompleted(1));
		Assert.False(tutorials.IsCompleted(2));
	}

	/// <summary>After the first mission is won, the player closes the map's reward popup, taps the treasure mission's marker and enters it from the popup it opens.</summary>
	void EnterTheTreasureMission()
	{
		EnterNextMission(OpenMissionMap());
		WinTheFirstMission();
		GameController.Instance.OnMainButtonClick();
		RunUntil(() => Application.loadedLevelName == GameHost.MainScene && GUIController.Instance.viewSubChallenges.activeInHierarchy);
		PopupStack.CurrentPopup.GetComponent<MissionMapMentorPopup>().SM_Continue();
		// The map's second marker is mission 102's, and its blocker popup's close click enters the
		// mission.
		GUIController.Instance.viewSubChallenges.GetComponent<ChallengesForm>().missionsContainer.transform.GetChild(1).GetComponent<MissionPassedPrefab>().SM_ShowMissionBlocker();
		PopupStack.CurrentPopup.SendMessage("SM_CloseClick");
		RunUntilLoaded();
	}

	[Fact]
	public void TheTreasureMissionIsWonWhenTheAIWithOnlyItsTreasureLeftEndsItsTurn()
	{
		EnterTheTreasureMission();
		// Two taps move and act with the knight, the AI takes its turn, and two more taps reach
		// and strike (5,2), which wins.
		Tap(1, 2); Tap(3, 2);
		Tap(3, 2); Tap(4, 2);
		GameController.Instance.OnMainButtonClick();
		// Waiting for the AI's turn to begin and then end keeps the next taps in the player's
		// turn.
		Assert.True(RunUntil(() => GameController.Instance.IsAITurn));
		Assert.True(RunUntil(() => !GameController.Instance.IsAITurn));

		Tap(3, 2); Tap(4, 1);
		Tap(4, 1); Tap(5, 2);
		Assert.Equal(GameState.Won, GameController.Instance.CurrentGameState);
	}

	[Fact]
	public void TheTreasureMissionIsLostWhenTheAIsKnightStrikesThePlayersTreasure()
	{
		EnterTheTreasureMission();
		// The knight leaves for (2,0), and over 600 frames the AI's knight reaches and kills the
		// player's treasure at (0,2).
		Tap(1, 2); Tap(2, 0);
		GameController.Instance.OnMainButtonClick();
		PlayerLoop.RunFrames(600);

		Assert.True(At(0, 2).GetUnit().IsDead);
		Assert.Equal(GameState.Lost, GameController.Instance.CurrentGameState);
	}

	[Fact]
	public void AMissionsOpeningPopupIsClosedByItsButtonAndTheCameraThenPans()
	{
		EnterNextMission(OpenMissionMap());
		var intro = PopupStack.CurrentPopup;
		// Entering a mission first shows its opening popup, which its child named close shuts.
		Assert.NotNull(intro.GetComponent<TutorialasChallengesPopup>());
		intro.transform.Find("close").SendMessage("OnClick");
		PlayerLoop.RunFrames(30);
		Assert.False(PopupStack.popupsOpen);

		var camera = InGameCamera.Instance;
		float x = camera.target.position.x;
		// With the popup closed, a drag to the right moves the camera's target left, so input
		// reaches the camera again.
		DragRight();
		Assert.True(camera.target.position.x < x);
	}
}
