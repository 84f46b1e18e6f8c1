using UnityEngine;
using Xunit;

public class MatchTests : PlayerTest
{
	const int Knight = 1, MoveAbility = 1, AttackAbility = 2, KnightCard = 10;

	/// <summary>The team decks' prefabs (the paths the teams config gives) are left as shipped: blank.</summary>
	public override void Dispose()
	{
		Resources.Load<GameObject>("Prefabs/Decks/Team1/Deck").GetComponent<Deck>().cards.Clear();
		base.Dispose();
	}

	/// <summary>Team 1's deck prefab holds a knight card, whose ability puts a knight on a free tile; the saved game deals it to the hand.</summary>
	static void DealAKnightCard()
	{
		if (CardDataCacheManager.Instance.GetCardDataByUID(KnightCard) == null)
			CardDataCacheManager.Instance.Add(new CardData { UID = KnightCard, IsUnit = true, UnitUID = Knight, Ability = new Ability { check = StringTable.Get(1168679144),
				effects = { new AbilityEffect { Type = AbilityEffectType.CreateUnit, ApplicationValue = new ApplicationValue { MinValue = Knight, MaxValue = Knight }, RunFunctionOnLoad = "true" } } } });
		var card = Resources.Load<GameObject>("Prefabs/Card").GetComponent<Card>();
		card.uid = KnightCard;
		// The view in the hand and its slot are the HUD's to make; the prefab holds the view's pattern: its picture and the mark of its selected state.
		card.viewObj = card.slot = null;
		if (card.cardView.transform.Find("body") == null)
		{
			new GameObject("body", typeof(UISprite)).transform.parent = card.cardView.transform;
			new GameObject("TweenTargetForSelectedState").transform.parent = card.cardView.transform;
		}
		Resources.Load<GameObject>("Prefabs/Decks/Team1/Deck").GetComponent<Deck>().cards.Add(card);
		var data = HotSeatController.Instance.currentHotSeatData;
		data.SaveDeck1.deck.cards = new[] { new CardDataJson(KnightCard, Card.CardState.IN_HAND) };
		GameController.SaveGame(data);
	}

	static HexGridItemData Unit(int id, Team team, int q, int r)
	{
		var data = new HexGridItemData { id = id, typeID = Knight, Team = team, pos = new Point(q, r), maxHealth = 10, currentHealth = 10, isObstacle = true };
		data.abilitiesData.Add(new AbilityData { UID = MoveAbility });
		data.abilitiesData.Add(new AbilityData { UID = AttackAbility });
		return data;
	}

	/// <summary>A hot-seat game as the setup saves it: team 1 to move first, a 5x3 board with the units given.</summary>
	static void SaveHotSeatGame(params HexGridItemData[] units)
	{
		var map = new Map { idMapInfo = 1, grid = new HexGridData { Width = 5, Height = 3 }, lastUID = units.Length };
		map.grid.gridItems.AddRange(units);
		var data = new GameData { team1Id = 1, team2Id = 2, CurrentMap = map, SaveDeck1 = new Hand { deck = new DeckDataJson() }, SaveDeck2 = new Hand { deck = new DeckDataJson() } };
		HotSeatController.Instance.InitData();
		HotSeatController.Instance.currentHotSeatData = data;
		GameController.gameMode = GameMode.HotSeat;
		GameController.SaveGame(data);
	}

	/// <summary>The player as the menu scene leaves it for a match: SceneLoader kept across loads (with no loading screen); the Game scene is built when the game loads it.</summary>
	static void StartMatch()
	{
		var loader = PlayerLoop.CreateSceneObject("SceneLoader", typeof(SceneLoader)).GetComponent<SceneLoader>();
		loader.loadingScreenObj = loader.loadingScreenBackgroundObj = null;
		loader.loadingScreen = null;
		loader.gameObject.SetActive(true);
		PlayerLoop.SceneBuilder = name => { if (name == SceneLoader.SCENE_GAME) LoadGameScene(); };
		Application.LoadLevel(SceneLoader.SCENE_GAME);
		PlayerLoop.RunFrames(10);
	}

	/// <summary>The Game scene as the program builds it, with the match's data.</summary>
	static void LoadGameScene()
	{
		GameHost.BuildScene(GameHost.GameScene);
	}

	/// <summary>
	/// A challenge against the AI (team 2) on a 5x3 board with the knights given, started as the mission map starts one; its
	/// game-over expression is the shipped missions' (the side has no unit in play and no unit card left).
	/// </summary>
	static void StartChallenge(params GridItem[] knights)
	{
		var pack = new ChallengePack { challengePackUID = 90001 };
		pack.challenges.Add(new Challenge { uid = 901, gameData2 = new GameData2 { sceneName = SceneLoader.SCENE_GAME, gameOverCondition = StringTable.Get(1168691109),
			gridConfig = new GridConfig { width = 5, high = 3, items = knights } } });
		ChallengesConfigCacheManager.Instance.AddPackToCache(pack);
		GameController.gameMode = GameMode.Challenge;
		GameController.MapUID = 901;
		// The menu's popup stack, kept across loads, and the layout of the challenge's opening popup: its picture.
		var popups = PlayerLoop.CreateSceneObject("PopupStack", typeof(PopupStack)).GetComponent<PopupStack>();
		popups.shaderSimple.AddComponent<UISprite>();
		popups.shaderSimple.AddComponent<UIButtonMessage>();
		popups.shaderSimple.AddComponent<TweenColor>();
		popups.gameObject.SetActive(true);
		Object.DontDestroyOnLoad(popups.gameObject);
		StartMatch();
	}

	static GridItem KnightAt(Team team, int q, int r, int health)
	{
		var unit = new BaseUnitData { HP = health };
		unit.abilities.Add(new Ability { UID = MoveAbility });
		unit.abilities.Add(new Ability { UID = AttackAbility });
		return new GridItem { pattern = "Units/Character", size = new[] { new Point(q, r) }, team = team, mirroring = Mirroring.none, unit = unit };
	}

	static BaseUnit UnitAt(int q, int r) { return At(q, r).GetUnits().Find(unit => unit is BaseCharacter); }

	static Tile At(int q, int r) { return GridManager.Instance.Grid.GetTileByGridPosition(q, r); }

	/// <summary>A tap on the tile, as GridManager reports it, then frames until the action has played.</summary>
	static void Tap(int q, int r)
	{
		MessageManager.SendWithArgument(EventNames.OnUnitSelect, At(q, r));
		PlayerLoop.RunFrames(60);
	}

	static GameController Game { get { return GameController.Instance; } }

	/// <summary>Frames until the game has loaded the Game scene again and its GameController runs.</summary>
	static void WaitForTheGameToLoadAgain()
	{
		var old = Game;
		for (int i = 0; i < 300 && (Game == old || Game == null || Game.CurrentTurn == null); i++)
			PlayerLoop.RunFrame();
	}

	[Fact]
	public void AHotSeatTurnIsSavedForTheOtherPlayerWhoTakesTheDeviceBehindTheBlackScreen()
	{
		SaveHotSeatGame(Unit(1, Team.TEAM_1, 0, 1), Unit(2, Team.TEAM_2, 4, 1));
		StartMatch();
		Assert.Equal(Team.TEAM_1, Game.CurrentTeam);
		Assert.False(Game.CanEndTurn());

		Tap(0, 1); Tap(1, 1);
		Game.OnMainButtonClick();
		PlayerLoop.RunFrames(10);

		Assert.Equal(Team.TEAM_2, Game.CurrentTeam);
		Assert.True(HUD.Instance.BlackScreen.activeSelf);
		var saved = PlayerPrefsExt.GetString(PPConst.GameData).toObject<GameData>();
		Assert.Equal(1, saved.numberCurrentTurn);
		Assert.False(saved.isFirstPlayer);
		Assert.Single(saved.CurrentMap.actions);
		Assert.Equal(new Point(0, 1), saved.CurrentMap.grid.gridItems.Find(unit => unit.id == 1).pos);

		var before = Game;
		HUD.Instance.SM_ClickOnBlackScreen();
		WaitForTheGameToLoadAgain();
		Assert.NotSame(before, Game);
		Assert.False(HUD.Instance.BlackScreen.activeSelf);
	}

	[Fact]
	public void AUnitMovesToAFreeTileAndAttacksAnEnemyBesideIt()
	{
		SaveHotSeatGame(Unit(1, Team.TEAM_1, 0, 1), Unit(2, Team.TEAM_2, 3, 1));
		StartMatch();
		var knight = BaseUnit.FindUnitById(1);
		var enemy = BaseUnit.FindUnitById(2);

		Tap(0, 1); Tap(3, 1);
		Assert.Equal(0, Game.GetActionsCount());
		Tap(0, 1); Tap(2, 1);
		Assert.Same(At(2, 1), knight.GetTile());
		Tap(2, 1); Tap(3, 1);

		Assert.Equal(6, enemy.CurrentHealth);
		Assert.Equal(2, Game.GetActionsCount());
	}

	[Fact]
	public void AUnitCardPlayedFromTheHandPutsItsUnitOnTheTappedTile()
	{
		SaveHotSeatGame(Unit(1, Team.TEAM_1, 0, 1), Unit(2, Team.TEAM_2, 4, 1));
		DealAKnightCard();
		StartMatch();
		var card = Game.CurrentDeck.GetAllAliveInHandCards().Find(c => c.GetUID() == KnightCard);

		MessageRouter.Broadcast(EventNames.OnCardSelect, card);
		Tap(2, 0);

		var knight = At(2, 0).GetUnits().Find(unit => unit is BaseCharacter);
		Assert.NotNull(knight);
		Assert.Equal(Team.TEAM_1, knight.team);
		Assert.True(card.IsUsed);
		Assert.Equal(1, Game.GetActionsCount());
	}

	[Fact]
	public void OnItsTurnTheAIApproachesTheEnemyAttacksItOnceInRangeAndPassesTheTurnBack()
	{
		StartChallenge(KnightAt(Team.TEAM_1, 0, 1, 10), KnightAt(Team.TEAM_2, 4, 1, 10));
		var player = UnitAt(0, 1);
		var ai = UnitAt(4, 1);
		Tap(0, 1); Tap(1, 1);

		Game.OnMainButtonClick();
		PlayerLoop.RunFrames(300);

		Assert.Equal(1, ai.GetTile().GetDistance(player.GetTile()));
		Assert.Equal(2, player.CurrentHealth);
		Assert.Equal(Team.TEAM_1, Game.CurrentTeam);
	}

	[Fact]
	public void AChallengeIsWonWhenTheAIHasNoUnitLeftWithItsStarsGiven()
	{
		StartChallenge(KnightAt(Team.TEAM_1, 0, 1, 10), KnightAt(Team.TEAM_2, 1, 1, 4));

		Tap(0, 1); Tap(1, 1);

		Assert.Equal(GameState.Won, Game.CurrentGameState);
		Assert.Equal(3, ChallengesConfigCacheManager.Instance.GetChallengeStars(901));
	}

	[Fact]
	public void AChallengeIsLostWhenTheAIKillsThePlayersLastUnit()
	{
		StartChallenge(KnightAt(Team.TEAM_1, 0, 1, 4), KnightAt(Team.TEAM_2, 4, 1, 10));
		Tap(0, 1); Tap(1, 1);

		Game.OnMainButtonClick();
		PlayerLoop.RunFrames(300);

		Assert.True(UnitAt(1, 1) == null || UnitAt(1, 1).IsDead);
		Assert.Equal(GameState.Lost, Game.CurrentGameState);
	}

	[Fact]
	public void UndoTakesBackTheLastActionOnly()
	{
		SaveHotSeatGame(Unit(1, Team.TEAM_1, 0, 1), Unit(2, Team.TEAM_2, 4, 1));
		StartMatch();
		var knight = BaseUnit.FindUnitById(1);
		Tap(0, 1); Tap(1, 1);
		Tap(1, 1); Tap(2, 1);
		Assert.Equal(2, Game.GetActionsCount());

		Game.UndoLastAction();
		PlayerLoop.RunFrames(5);

		Assert.Equal(1, Game.GetActionsCount());
		Assert.Same(At(1, 1), knight.GetTile());
	}

	[Fact]
	public void ThreeActionsAreAllATurnMayDo()
	{
		SaveHotSeatGame(Unit(1, Team.TEAM_1, 0, 1), Unit(2, Team.TEAM_2, 4, 1));
		StartMatch();
		Tap(0, 1); Tap(1, 1);
		Tap(1, 1); Tap(0, 1);
		Tap(0, 1); Tap(1, 1);
		Assert.Equal(3, Game.GetActionsCount());
		Assert.False(Game.CheckInput());

		Tap(1, 1); Tap(0, 1);

		Assert.Equal(3, Game.GetActionsCount());
		Assert.Same(At(1, 1), BaseUnit.FindUnitById(1).GetTile());
	}

	[Fact]
	public void TheLastEnemyDyingWinsTheMatch()
	{
		SaveHotSeatGame(Unit(1, Team.TEAM_1, 0, 1), Unit(2, Team.TEAM_2, 4, 1));
		StartMatch();

		BaseUnit.FindUnitById(2).UnitChangeHp(0);

		Assert.Equal(GameState.Won, Game.CurrentGameState);
	}

	[Fact]
	public void SurrenderingLosesTheMatch()
	{
		SaveHotSeatGame(Unit(1, Team.TEAM_1, 0, 1), Unit(2, Team.TEAM_2, 4, 1));
		StartMatch();

		Game.Surrender();
		PlayerLoop.RunFrames(10);

		Assert.Equal(GameState.Lost, Game.CurrentGameState);
	}

	/// <summary>Team 1 moved its knight from (0,1) to (2,1) and ended the turn; the other player took the device.</summary>
	static void PlayATurnAndLoadTheSavedGame()
	{
		SaveHotSeatGame(Unit(1, Team.TEAM_1, 0, 1), Unit(2, Team.TEAM_2, 4, 1));
		StartMatch();
		Tap(0, 1); Tap(2, 1);
		Game.OnMainButtonClick();
		PlayerLoop.RunFrames(10);
		HUD.Instance.SM_ClickOnBlackScreen();
		WaitForTheGameToLoadAgain();
	}

	[Fact]
	public void ASavedHotSeatGameLoadsOnTheBoardItsLastTurnStartedFromAndReplaysThatTurnAsItsPlayer()
	{
		PlayATurnAndLoadTheSavedGame();

		Assert.Equal(2, BaseUnit.GetAllUnits().Count);
		Assert.Same(At(0, 1), BaseUnit.FindUnitById(1).GetTile());
		Assert.True(Game.IsReplaying());
		Assert.Equal(Team.TEAM_1, Game.CurrentTeam);
		Assert.Equal(1, Game.numberCurrentTurn);
	}

	[Fact]
	public void AReplayedTurnEndsWithItsMovesMadeAndTheOtherPlayerToMove()
	{
		PlayATurnAndLoadTheSavedGame();
		PlayerLoop.RunFrames(300);

		Assert.False(HUD.IsReplayAnimationPlaying);
		Assert.False(Game.IsReplaying());
		Assert.Same(At(2, 1), BaseUnit.FindUnitById(1).GetTile());
		Assert.Equal(Team.TEAM_2, Game.CurrentTeam);
		Assert.Equal(0, Game.GetActionsCount());
	}
}
