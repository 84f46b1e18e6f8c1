using UnityEngine;
using Xunit;

public class MissionTests : PlayerTest
{
	static ChallengesConfigCacheManager Missions { get { return ChallengesConfigCacheManager.Instance; } }

	/// <summary>The menu scene's part the mission map needs: PopupStack and SceneLoader on the root, the map's view under it.</summary>
	static ChallengesForm OpenMissionMap()
	{
		PlayerLoop.SceneBuilder = GameHost.BuildScene;
		var intro = Resources.Load<GameObject>(ResourcesPath.TUTORIALS_CHALLENGES);
		intro.AddComponent<Popup>();
		new GameObject("image").AddComponent<UITexture>().transform.parent = intro.transform;

		var root = PlayerLoop.CreateSceneObject("GUI", typeof(PopupStack), typeof(SceneLoader));
		var popups = root.GetComponent<PopupStack>();
		popups.shaderSimple.AddComponent<UISprite>();
		popups.shaderSimple.AddComponent<UIButtonMessage>();
		popups.shaderSimple.AddComponent<TweenColor>();
		var view = new GameObject("viewSubChallenges");
		view.transform.parent = root.transform;
		var form = (ChallengesForm)PlayerLoop.AddSceneComponent(view, typeof(ChallengesForm));
		form.guiController.gameObject.SetActive(false);
		form.missionPassedPrefab = Marker(view, "passed");
		form.missionOpenedPrefab = Marker(view, "opened");
		form.missionTreasureOpenPrefab = Marker(view, "treasureOpen");
		form.missionTreasureClosePrefab = Marker(view, "treasureClosed");
		form.missionBlocker = Marker(view, "blocker");
		root.SetActive(true);
		PlayerLoop.RunFrame();
		return form;
	}

	/// <summary>A marker prefab the view holds (inactive, kept with the menu across the match).</summary>
	static GameObject Marker(GameObject view, string name)
	{
		var prefab = PlayerLoop.CreateSceneObject(name, typeof(MissionPassedPrefab));
		prefab.transform.parent = view.transform;
		return prefab;
	}

	/// <summary>A tutorial is started as GameController.ToNextTutorial starts one.</summary>
	static void StartTutorial(int uid)
	{
		GameController.gameMode = GameMode.Tutorial;
		GameController.MapUID = uid;
		EventController.SendMessage<TutorialConfig>(EventNames.OnToNextTutorialSelect, TutorialsConfigCacheManager.Instance.GetTutorialByUID(uid));
		SceneLoader.LoadGame();
	}

	/// <summary>The player closes the tutorial's welcome message with its button.</summary>
	static void CloseWelcomeMessage()
	{
		Object.FindObjectOfType<WelcomeMessageMentor>().SendMessage("SM_Continue");
		PlayerLoop.RunFrames(30);
	}

	static Tile At(int q, int r) { return GridManager.Instance.Grid.GetTileByGridPosition(q, r); }

	/// <summary>A tap on the tile, as GridManager reports it, then frames until the action has played.</summary>
	static void Tap(int q, int r)
	{
		MessageManager.SendWithArgument(EventNames.OnUnitSelect, At(q, r));
		PlayerLoop.RunFrames(60);
	}

	static bool PointerAt(int q, int r) { return At(q, r).GetUnits().Exists(unit => unit is UnitPointer); }

	/// <summary>The mission's teacher popup, whose button enters it.</summary>
	static void EnterFromTeacher(int uid)
	{
		var teacher = PlayerLoop.CreateSceneObject("teacher", typeof(TeacherChallenges), typeof(Popup)).GetComponent<TeacherChallenges>();
		teacher.gameObject.SetActive(true);
		teacher.UpdateView(Missions.GetChallengeByUID(uid));
		teacher.SM_EnterChallenge();
	}

	static void RunUntilGameLoaded()
	{
		for (int i = 0; i < 300 && !SceneLoader.IsGameLoaded(); i++) PlayerLoop.RunFrame();
		Assert.True(SceneLoader.IsGameLoaded());
	}

	static string[] Markers(ChallengesForm form)
	{
		var names = new string[form.missionsContainer.transform.childCount];
		for (int i = 0; i < names.Length; i++)
		{
			var marker = form.missionsContainer.transform.GetChild(i);
			names[i] = marker.name + " " + marker.GetComponent<MissionPassedPrefab>().Challenge.uid + " " + marker.localPosition.x;
		}
		return names;
	}

	[Fact]
	public void MissionMapShowsTheShippedPacksFirstMissionOpenAndItsTreasureClosed()
	{
		var form = OpenMissionMap();

		Assert.Equal(10001, ChallengesForm.currentChallengePack.challengePackUID);
		Assert.Equal(new[] { "opened(Clone) 101 -120", "treasureClosed(Clone) 102 120" }, Markers(form));
	}

	[Fact]
	public void MissionEnteredFromItsTeacherIsWonWithItsStarsAndRewardAndOpensTheNext()
	{
		var form = OpenMissionMap();

		EnterFromTeacher(101);
		RunUntilGameLoaded();
		PlayerLoop.RunFrames(60);

		Assert.Equal(GameMode.Challenge, GameController.gameMode);
		Assert.Equal(GameState.Won, GameController.Instance.CurrentGameState);
		Assert.Equal(3, Missions.GetChallengeStars(101));
		var reward = Missions.GetChallengeByUID(101).challengeReward.challengeExtraReward;
		Assert.Equal(40, reward.gold);
		Assert.Equal(20, reward.tput);
		Assert.True(Missions.IsChallengeUnlocked(102));
		form.ReInitializeChallengeForm();
		Assert.Equal(new[] { "passed(Clone) 101 -120", "treasureOpen(Clone) 102 120" }, Markers(form));
	}

	[Fact]
	public void TutorialShowsItsStepAndIsWonAndMarkedCompletedWhenThePlayerMakesTheScriptedAttack()
	{
		OpenMissionMap();
		StartTutorial(1);
		RunUntilGameLoaded();
		PlayerLoop.RunFrames(60);
		var step = TutorialsConfigCacheManager.Instance.GetTutorialByUID(1).gameData2.tutorialTurns[0].Actions[0];
		var enemy = At(2, 2).GetUnit();
		Assert.Same(step, TutorialAI.Instance.CurrentAction);

		CloseWelcomeMessage();
		Assert.Equal("tutorial_1_attack", HUD.Instance.speechBoard.GetComponentInChildren<UILabel>().text);
		Assert.True(PointerAt(1, 2));
		Tap(1, 2);
		Assert.True(PointerAt(2, 2));
		Tap(2, 2);

		Assert.True(enemy.IsDead);
		Assert.False(PointerAt(2, 2));
		Assert.Equal(1, step.CurrentTurn);
		Assert.Null(TutorialAI.Instance.CurrentAction);
		Assert.Equal(GameState.Won, GameController.Instance.CurrentGameState);
		Assert.True(TutorialsConfigCacheManager.Instance.IsCompleted(1));
		Assert.Equal(1, TutorialsConfigCacheManager.Instance.GetCompletedCount());
	}

	[Fact]
	public void TutorialIgnoresTapsOffItsScriptBeforeTheWelcomeMessageIsClosedAndOnATileItsStepDoesNotName()
	{
		OpenMissionMap();
		StartTutorial(1);
		RunUntilGameLoaded();
		PlayerLoop.RunFrames(60);
		var knight = At(1, 2).GetUnit();

		Tap(1, 2);
		Assert.False(knight.IsSelected);

		CloseWelcomeMessage();
		Tap(1, 2);
		Tap(0, 2);

		Assert.Same(At(1, 2), knight.GetTile());
		Assert.Equal(0, GameController.Instance.GetActionsCount());
		Assert.Equal(GameState.Playing, GameController.Instance.CurrentGameState);
	}

	[Fact]
	public void LeavingAMatchWithNoStarGivesOneAndLeavesAPlainTutorialUncompleted()
	{
		OpenMissionMap();
		EnterFromTeacher(101);
		RunUntilGameLoaded();

		HUD.Instance.LeaveGameByRecipientEvent();

		Assert.Equal(1, Missions.GetChallengeStars(101));
		Assert.True(Missions.IsChallengeUnlocked(102));

		PlayerLoop.RunFrames(200);
		StartTutorial(1);
		RunUntilGameLoaded();

		HUD.Instance.LeaveGameByRecipientEvent();

		Assert.False(TutorialsConfigCacheManager.Instance.IsCompleted(1));
	}

	[Fact]
	public void SecondMissionStaysLockedUntilTheFirstHasAStar()
	{
		Assert.True(Missions.IsChallengeUnlocked(101));
		Assert.False(Missions.IsChallengeUnlocked(102));

		Missions.SetTutorialStars(101, 1);

		Assert.True(Missions.IsChallengeUnlocked(102));
	}

	[Fact]
	public void StarsKeepTheBestResultAndTheRewardCoversOnlyTheStarsNewlyWon()
	{
		var reward = Missions.GetChallengeByUID(101).challengeReward.challengeExtraReward;

		Missions.SetTutorialStars(101, 1);
		Assert.Equal((10, 5), (reward.gold, reward.tput));

		Missions.SetTutorialStars(101, 3);
		Assert.Equal((30, 15), (reward.gold, reward.tput));

		Missions.SetTutorialStars(101, 2);
		Assert.Equal(3, Missions.GetChallengeStars(101));
		Assert.Equal((0, 0), (reward.gold, reward.tput));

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
		tutorials.LoadCompletedTutorials();

		Assert.Equal(1, tutorials.GetCompletedCount());
		Assert.True(tutorials.IsCompleted(1));
		Assert.False(tutorials.IsCompleted(2));
	}
}
