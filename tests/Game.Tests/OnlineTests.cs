/*
 * End-to-end tests of the game's online flows. A signed-in client plays against ServerTest's
 * server, and OtherPlayer accounts call the server's methods directly, either as other players or
 * as the same account on another device. The helpers chain the common paths: SignInWithTeam gives
 * the player a team, SetUpAndStart clicks through Setup and the extra cards screen, LobbyRows
 * reads the lobby, and OpenFromTheLobby combines them to open a joined game. Each test then
 * advances frames with RunUntil or PlayerLoop and asserts on views, popups, singletons such as
 * GameController and PopupStack, and the server's replies. PlayerTest resets the static state
 * shared by these singletons before every test.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class OnlineTests : ServerTest
{
	/// <summary>
	/// Tests compare this name against view names such as "Setup", "SelectTeam", "ExtraCards" and
	/// "Blitz".
	/// </summary>
	static string Screen() { return GlobalController.Instance.GetCurrentView(); }

	/// <summary>
	/// Shows the lobby and waits until the grid holds exactly count rows, then returns each row's
	/// LobbyGame in grid order. If that count is never reached, RunUntil stops at its time limit
	/// and the rows present at that moment are returned.
	/// </summary>
	static LobbyGame[] LobbyRows(GUIController gui, int count)
	{
		var lobby = gui.viewLobby.GetComponent<LobbyForm>();
		gui.SM_ShowLobby();
		// The rows come from a server reply that lands some frames later, so the grid is polled
		// rather than read at once.
		RunUntil(() => lobby.grid.transform.childCount == count);
		return Enumerable.Range(0, lobby.grid.transform.childCount).Select(i => lobby.grid.transform.GetChild(i).GetComponent<LobbyGame>()).ToArray();
	}

	/// <summary>A player with a team: the free team taken on another device, seen by this one's shop.</summary>
	GUIController SignInWithTeam(string name)
	{
		var gui = SignIn(name);
		// SignIn signed this same account up, so this login acts as the player's other device. The
		// client does not see the purchase until its shop refreshes on the next line.
		new OtherPlayer(server, "player@example.org", "secret").Call("shop/purchase", "sku", "team_1_pirates", "quantity", "1");
		ShopController.Instance.UpdateNow();
		// Without an owned team, showing setup leads to the SelectTeam screen instead of Setup
		// (see the first test below).
		RunUntil(() => gui.isAnyTeamBought());
		return gui;
	}

	/// <summary>Setup's choices as the player clicks them, then Next and the extra cards screen's start.</summary>
	static void SetUpAndStart(GUIController gui, bool ranked, bool quick)
	{
		// Some callers already stand on Setup, for example after accepting a challenge or pressing
		// the blitz button. Setup is shown only when it is not current.
		if (Screen() != "Setup") gui.SM_ShowSetupForm();
		RunUntil(() => Screen() == "Setup");
		var setup = gui.viewSetup.GetComponent<SetupForm>();
		(ranked ? setup.rankedToggle : setup.casualToggle).value = true;
		// Each toggle change is followed by its handler, as a click on it would be.
		setup.SM_TypeGameChanged();
		(quick ? setup.quickToggle : setup.standardToggle).value = true;
		setup.SM_TypeDeckChanged();
		// Next leads to the extra cards screen, which gets a few frames to come up before its Play
		// is pressed.
		setup.SM_NextGame();
		PlayerLoop.RunFrames(5);
		gui.viewExtraCards.GetComponent<ExtraCardsScreen>().SM_PlayGame();
		// Finishes either when a result popup is open or when a match has started. An open popup
		// that is a RequestBlocker means the request is still waiting for its answer.
		RunUntil(() => (PopupStack.popupsOpen && PopupStack.CurrentPopup.GetComponent<RequestBlocker>() == null) || GameController.Instance != null);
	}

	/// <summary>
	/// A player with no team is sent to SelectTeam first. Choosing the second offer and playing
	/// leaves one lobby game with team 2.
	/// </summary>
	[Fact]
	public void ANewPlayerChoosesATeamOnOfferAndStartsAGameWithIt()
	{
		var gui = SignIn("Novice");
		gui.SM_ShowSetupForm();
		RunUntil(() => Screen() == "SelectTeam");
		var select = gui.viewSelectTeam.GetComponent<SelectTeamForm>();

		// Exactly two teams are on offer to a new player.
		Assert.Equal(2, select.grid.transform.childCount);

		// The offer at index 1 is the one whose team, 2, is checked at the end.
		select.grid.transform.GetChild(1).GetComponent<FreeTeamPrefab>().SM_ShowInfo();
		select.infoHolder.GetComponentInChildren<FreeTeamSelector>().SM_ChooseTeam();
		PlayerLoop.RunFrames(5);

		Assert.Equal("ExtraCards", Screen());

		gui.viewExtraCards.GetComponent<ExtraCardsScreen>().SM_PlayGame();
		// The blocker is gone once the setup request is answered and its result popup shows.
		RunUntil(() => PopupStack.popupsOpen && PopupStack.CurrentPopup.GetComponent<RequestBlocker>() == null);

		Assert.Equal(2, LobbyRows(gui, 1)[0].game.team);
	}

	/// <summary>
	/// Picking a team the player does not own opens its description with a buy button, and the
	/// owned team's toggle keeps its value.
	/// </summary>
	[Fact]
	public void ALockedTeamPickedInSetupShowsItsDescriptionToBuyAndTheOwnedTeamStaysChosen()
	{
		var gui = SignInWithTeam("Picker");
		gui.SM_ShowSetupForm();
		RunUntil(() => Screen() == "Setup");
		// A few frames let the grid fill with one toggle per team.
		PlayerLoop.RunFrames(5);
		// Passing false returns only active toggles. Index 0 is the owned team and index 1 a
		// locked one, matching TeamsConfig's order used at 78.
		var teams = gui.viewSetup.GetComponent<SetupForm>().grid.GetComponentsInChildren<UIToggle>(false);
		teams[1].value = true;
		TeamDescriptionPopup description = null;
		// The assignment inside the lambda keeps the popup that the last poll found.
		Assert.True(RunUntil(() => (description = gui.viewSetup.GetComponentInChildren<TeamDescriptionPopup>()) != null));

		Assert.Equal(Localization.Localize(TeamsConfig.Instance.Teams[1].name), description.labelName.text);
		Assert.True(description.buttonBuy.gameObject.activeSelf);
		Assert.True(teams[0].value);
	}

	/// <summary>
	/// Sets up two ranked quick games, one with a named friend and one open to anyone. Both rows
	/// show for the player, and each opponent's own lobby lists the game.
	/// </summary>
	[Fact]
	public void RankedQuickGamesAgainstARandomOpponentAndANamedFriendShowInBothPlayersLobbies()
	{
		// Friend is created first, so the name lookup in the challenge form can find the account.
		var friend = new OtherPlayer(server, "Friend");
		var gui = SignInWithTeam("Setter");
		SetUpAndStart(gui, true, true);
		// Closes the popup left by the first SetUpAndStart before the challenge form is used.
		PopupStack.Instance.ClosePopUp();
		var friends = gui.viewChallenge.GetComponent<ChallengeForm>();
		gui.SM_ShowChallengeForm();
		friends.Username.value = "Friend";
		friends.SM_OnSubmit();
		// Creating the game waits for the lookup's reply to fill the friend description.
		RunUntil(() => friends.friendDescription.nickName.text == "Friend");
		friends.SM_CreateGame();
		SetUpAndStart(gui, true, true);
		var rival = new OtherPlayer(server, "Rival");
		// The rival sets up with gameType 1, the quick type that 103 checks, and the player's open
		// game is then listed with the rival as its opponent.
		rival.Call("lobby/setup", "team", "2", "gameType", "1");
		LobbyGame[] mine = null;
		// The lobby is re-read on every poll until no row has state 0.
		RunUntil(() => (mine = LobbyRows(gui, 2)).All(row => row.game.state != 0));

		// Ordering by name makes the comparison independent of the lobby's row order.
		Assert.Equal(new[] { ("Friend", "Waiting for %@ to move since %@"), ("Rival", "YOUR TURN") }, mine.Select(row => (row.labelName.text, row.labelUpdateAt.text)).OrderBy(x => x.Item1));
		Assert.All(mine, row => Assert.True(row.game.IsRanked && row.game.type == 1));
		// Each opponent's first listed game is compared, as one tuple, with its expected state,
		// ranked flag and type.
		foreach (var (other, state) in new[] { (friend, 1), (rival, 5) })
		{
			var theirs = other.Call("lobby/index").GetProperty("games")[0];
			Assert.Equal((state, 1, 1), (theirs.GetProperty("state").GetInt32(), theirs.GetProperty("IsRanked").GetInt32(), theirs.GetProperty("type").GetInt32()));
		}
	}

	// The player sets up a game (owning the extra card given, bought on its other device), another player joins it, and the player opens it from the lobby.
	OtherPlayer OpenFromTheLobby(string name, out string game, string extraCard = null)
	{
		// Builds the path that several tests start from and returns the joiner, so callers can
		// move as the opponent.
		var gui = SignInWithTeam(name);
		if (extraCard != null)
		{
			// A second login of the signed-in account buys the extra card, just as SignInWithTeam
			// buys the team.
			var device = new OtherPlayer(server, "player@example.org", "secret");
			// The account is given coins before the purchase.
			device.Call("user/update", "coins", "150");
			device.Call("shop/purchase", "sku", extraCard, "quantity", "1");
		}
		// Casual and standard, the choices the joiner's gameType 0 matches on the next line.
		SetUpAndStart(gui, false, false);
		var joiner = new OtherPlayer(server, "Joiner");
		// The reply's playerTurn, as text, is what later calls pass as challengeId or GAME_ID for
		// this game.
		game = joiner.Call("lobby/setup", "team", "2", "gameType", "0").GetProperty("playerTurn").ToString();
		var lobby = gui.viewLobby.GetComponent<LobbyForm>();
		gui.SM_ShowLobby();
		// Waits for the single game to be listed before pressing Play on the first row.
		RunUntil(() => lobby.currentGames.size == 1);
		lobby.grid.transform.GetChild(0).GetComponent<LobbyGame>().SM_PlayGame();
		return joiner;
	}

	/// <summary>
	/// Opening the joined game loads the game scene in online mode, against the joiner's team 2.
	/// </summary>
	[Fact]
	public void AfterTheOtherPlayerJoinsPlayOpensTheGameInTheGameScene()
	{
		OpenFromTheLobby("Opener", out _);
		RunUntil(() => Application.loadedLevelName == GameHost.GameScene && GameController.Instance != null);

		Assert.Equal(GameHost.GameScene, Application.loadedLevelName);
		Assert.True(GameController.IsInOnlineMode());
		Assert.Equal(2, NetworkController.Instance.currentGame.opponentTeamId);
	}

	/// <summary>
	/// Clicking the opponent's team label opens the user info popup. Its profile tab shows a
	/// loading tab until the stats arrive.
	/// </summary>
	[Fact]
	public void TheOpponentsProfileTabInAnOnlineMatchLoadsThenShowsTheOpponentsStats()
	{
		OpenFromTheLobby("Viewer", out _);
		// A current turn means the match has finished starting and the HUD can take clicks.
		RunUntil(() => GameController.Instance != null && GameController.Instance.CurrentTurn != null);
		HUD.Instance.SM_Team2LabelClicked();
		Assert.True(RunUntil(() => PopupStack.popupsOpen && PopupStack.CurrentPopup.GetComponentInChildren<UserInfoPopup>() != null));
		var info = PopupStack.CurrentPopup.GetComponentInChildren<UserInfoPopup>();
		info.SM_ShowTabPlayerProfile();
		// The loading tab shows right after the call, before the server has answered.
		Assert.True(info.tabLoading.activeSelf);
		Assert.True(RunUntil(() => info.tabPlayerProfile.activeSelf));
		Assert.False(info.tabLoading.activeSelf);
		// The joiner is a new account, so its wins read 0.
		Assert.Equal("0", info.wins.text);
	}

	/// <summary>
	/// A friend's challenge reaches the signed-in player as an accept-or-decline popup. Accepting
	/// leads through Setup into the game scene.
	/// </summary>
	[Fact]
	public void AFriendsChallengeAsksThePlayerInAPopupWhoseAcceptanceOpensTheGame()
	{
		var gui = SignInWithTeam("Challenged");
		// The challenge arrives over this connection, so it must be authenticated before the
		// friend sends it.
		RunUntil(WebSocketController.IsWebSocketConnectionAuthenticated);
		var friend = new OtherPlayer(server, "Friend");
		string map = MapHelper.GetMultiMapJson(TeamsConfig.Instance.getTeamById(2));
		// The opponent is the signed-in player's id as stored in prefs, and the map is built for
		// the friend's team 2.
		friend.Call("lobby/setup", "opponentId", PlayerPrefsExt.GetEncryptedInt("userId").ToString(), "team", "2", "gameType", "0", "map", map);
		Assert.True(RunUntil(() => PopupStack.popupsOpen && PopupStack.CurrentPopup.GetComponent<AcceptOrDeclinePrefabController>() != null));
		var popup = PopupStack.CurrentPopup.GetComponent<AcceptOrDeclinePrefabController>();

		Assert.Equal("Friend", popup.NickName.text);

		popup.SM_OnAccepted();
		SetUpAndStart(gui, false, false);

		// Unity's null comparison is true for a destroyed object, so this checks that the popup
		// was closed.
		Assert.True(popup == null);
		Assert.True(RunUntil(() => Application.loadedLevelName == GameHost.GameScene && GameController.Instance != null));

		Assert.Equal(2, NetworkController.Instance.currentGame.opponentTeamId);
		Assert.Equal(1, friend.Call("lobby/index").GetProperty("games")[0].GetProperty("state").GetInt32());
	}

	/// <summary>
	/// The BestPlayer achievement registered in the match is posted with the surrender. It becomes
	/// an earned trophy only once the client fetches the server's list.
	/// </summary>
	[Fact]
	public void TheAchievementsPostedWithAMoveComeBackAsTheServersTrophies()
	{
		OpenFromTheLobby("Mover", out _);
		RunUntil(() => GameController.Instance != null && GameController.Instance.CurrentTurn != null);
		// Starting the match registers the BestPlayer event once.
		Assert.Equal(1, AchievementsController.registeredEvents["BestPlayer"]);

		// The surrender is the player's last move; it carries the match's achievements.
		int move = NetworkController.Instance.currentGame.move;
		GameController.Instance.Surrender();
		// The move counter grows once the surrender has been posted.
		Assert.True(RunUntil(() => NetworkController.Instance.currentGame.move > move));
		// Nothing is earned locally before the trophy list is fetched.
		Assert.False(UserController.Instance.IsTrophyEarned("BestPlayer"));
		NetworkController.Instance.GetTrophyList();

		// The client's trophy list takes the server's: the match's BestPlayer is earned, nothing else.
		Assert.True(RunUntil(() => UserController.Instance.IsTrophyEarned("BestPlayer")));
		Assert.Equal(new[] { "BestPlayer" }, UserController.Instance.userTrophies.trophiesDetails.Where(t => t.IsOpened).Select(t => t.trophyCode));
	}

	/// <summary>
	/// A submitted move makes it the joiner's turn. The joiner's reply with a strike comes back and
	/// is replayed on the player's board.
	/// </summary>
	[Fact]
	public void AMoveSubmittedInAnOnlineMatchPassesTheTurnToTheOtherPlayerWhoseMoveComesBack()
	{
		var joiner = OpenFromTheLobby("Mover", out string game);
		RunUntil(() => GameController.Instance != null && GameController.Instance.CurrentTurn != null);
		var submits = new System.Collections.Generic.List<GameSubmitState.SubmitStatus>();
		// Every submit status is collected, so the wait at 214 still sees Success after later
		// statuses follow.
		EventBus.Register<GameSubmitState.SubmitStatus>(GameEvents.SM_GameSubmitStateDidChange.ToString(), submits.Add);

		// The player's knight walks, then the HUD's submit, confirmed for a partly played hand.
		var knight = MatchTests.UnitAt(1, 1);
		// The first tap selects the knight and the second taps its destination.
		MatchTests.Tap(1, 1); MatchTests.Tap(3, 1);
		Assert.Equal(MatchTests.At(3, 1), knight.GetTile());
		HUD.Instance.SM_SubmitTurn();
		// The confirm popup is found by type, and its first choice confirms the partly played
		// hand.
		Object.FindObjectOfType<ConfirmPopup>().SendMessage("DM_OnChoice1");

		Assert.True(RunUntil(() => submits.Contains(GameSubmitState.SubmitStatus.Success)));
		Assert.False(GameController.IsPlayerTurn());
		// The server now gives the joiner eligible move 1.
		Assert.Equal(1, joiner.Call("game/replay", "challengeId", game).GetProperty("eligibleMoveForCurrentUser").GetInt32());

		// The other player is given the map the player posted, its actions the knight's walk; its move
		// posts it back with the enemy's strike, which the player's match polls and replays.
		var map = joiner.Call("game/replay", "challengeId", game).GetProperty("currentRoundDataMap").GetString().toObject<Map>();
		// The posted walk's destination q is 3, the column tapped at 209.
		Assert.Equal(3, map.actions[0].destinationPoint.q);
		var enemy = MatchTests.UnitAt(4, 1);
		// Replaces the posted actions with a single strike from (4,1) to (3,2).
		map.actions = new System.Collections.Generic.List<GameActionData> { new ApplyUnitAbilitiesAction(MatchTests.At(4, 1), MatchTests.At(3, 2)).ToData() };
		joiner.Call("api", "challengeId", game, "GameWonLostDraw", "0", "Map", MiniJSON.jsonEncode(map));
		Assert.True(RunUntil(() => GameController.IsPlayerTurn()));
		// After both players have moved, the game's move counter reads 2.
		Assert.Equal(2, NetworkController.Instance.currentGame.move);
		Assert.True(RunUntil(() => enemy.GetTile() == MatchTests.At(3, 2)));
		// The replayed strike does not move the knight.
		Assert.Equal(MatchTests.At(3, 1), knight.GetTile());
	}

	/// <summary>
	/// Two turns of strikes win the match. The win is confirmed in a popup, then the HUD banner and
	/// the victory screen with its rewards show.
	/// </summary>
	[Fact]
	public void AWonOnlineMatchOffersToSubmitTheWinThenShowsTheVictoryAndTheVictoryScreenWithItsRewards()
	{
		var joiner = OpenFromTheLobby("Winner", out string game);
		RunUntil(() => GameController.Instance != null && GameController.Instance.CurrentTurn != null);
		// Turn one: the knight walks beside the enemy's victory unit and strikes it (12 to 8); the other player passes.
		MatchTests.Tap(1, 1); MatchTests.Tap(3, 1);
		// Each pair of taps selects the knight and taps a target: first a walk to (5,1), then a
		// strike at (6,2).
		MatchTests.Tap(3, 1); MatchTests.Tap(5, 1);
		MatchTests.Tap(5, 1); MatchTests.Tap(6, 2);
		HUD.Instance.SM_SubmitTurn();
		RunUntil(() => !GameController.IsPlayerTurn());
		var map = joiner.Call("game/replay", "challengeId", game).GetProperty("currentRoundDataMap").GetString().toObject<Map>();
		// An empty action list is the joiner's pass.
		map.actions = new System.Collections.Generic.List<GameActionData>();
		joiner.Call("api", "challengeId", game, "GameWonLostDraw", "0", "Map", MiniJSON.jsonEncode(map));
		// The next taps wait until the opponent's move has finished replaying, not only for the
		// turn to change.
		Assert.True(RunUntil(() => GameController.IsPlayerTurn() && !GameController.Instance.IsReplaying()));

		// Turn two: two more strikes fell it. The win is offered for submission; once submitted, the banner and the victory screen with the rated game's rewards.
		MatchTests.Tap(5, 1); MatchTests.Tap(6, 2);
		MatchTests.Tap(5, 1); MatchTests.Tap(6, 2);
		// The strike that fells the unit opens the confirm popup for submitting the win.
		Assert.True(RunUntil(() => PopupStack.popupsOpen && PopupStack.CurrentPopup.GetComponent<ConfirmPopup>() != null));
		PopupStack.CurrentPopup.SendMessage("DM_OnChoice1");
		Assert.True(RunUntil(() => PopupStack.popupsOpen && PopupStack.CurrentPopup.GetComponent<VictoryScreen1>() != null));
		var screen = PopupStack.CurrentPopup.GetComponent<VictoryScreen1>();
		Assert.Equal("Label_Victory", HUD.Instance.gameStateLabel.GetComponentInChildren<UILabel>().text);
		// The XP label is filled some frames after the screen opens, so it is polled.
		Assert.True(RunUntil(() => screen.XPScoresLabel.text == "2"));
		// The rating and its delta as the server returns them for this rated game.
		Assert.Equal(("1016", "(16)"), (screen.skillRatingLabel.text, screen.skillRatingDeltaLabel.text));
		// The rewards come with their own tab, the first one faded out.
		Assert.Equal(0f, screen.TabFirst.GetComponent<TweenAlpha>().alpha);
	}

	/// <summary>
	/// A player waiting for blitz is paired with the next player who asks for it. Moves travel
	/// action by action in both directions, and the racer quitting wins the match for the player.
	/// </summary>
	[Fact]
	public void TwoPlayersAskingForBlitzArePairedTheWaitingOnesMatchOpensTheirMovesReachEachOtherAndItEndsWhenOneGivesUp()
	{
		var gui = SignInWithTeam("Quick");
		// Another player's game comes first, so the blitz game's id is not the player's.
		new OtherPlayer(server, "Early").Call("lobby/setup", "team", "2");
		// The blitz button leads to Setup, so SetUpAndStart finds it already current.
		gui.SM_ButtonNewBlitz();
		SetUpAndStart(gui, false, true);
		gui.SM_ShowBlitz();
		RunUntil(() => Screen() == "Blitz" && gui.viewBlitz.GetComponent<BlitzForm>().tabWaiting.activeSelf);

		// Told: the blitz screen waits for an opponent.
		Assert.True(gui.viewBlitz.GetComponent<BlitzForm>().tabWaiting.activeSelf);

		var racer = new OtherPlayer(server, "Racer");
		// The racer's blitz setup is paired with the waiting player, and the reply gives the
		// game's id.
		string game = racer.Call("lobby/setup", "team", "2", "blitz", "1").GetProperty("playerTurn").ToString();

		// The waiting player's match opens by itself, its turn timed by the blitz turn.
		Assert.True(RunUntil(() => GameController.Instance != null && GameController.Instance.IsTurnTimerStarted));
		Assert.Equal(OnlineGameMode.Blitz, GameController.onlineGameMode);
		// The blitz turn timer lies between 20 seconds and the default turn-based time.
		Assert.InRange(GameController.Instance.TurnTimer, 20f, GameSettings.TurnBasedTimerDefault);
		// Its turn's splash shows; a tap that hits no widget fades it.
		var splash = HUD.Instance.yourTurnSplash.GetComponentInChildren<UIBalloon>();
		Assert.True(RunUntil(() => splash.alpha == 1f));
		// The fall-through target receives the click that a tap on no widget gives.
		UICamera.fallThrough.SendMessage("OnClick");
		Assert.True(RunUntil(() => splash.alpha == 0f));

		MatchTests.Tap(1, 1); MatchTests.Tap(3, 1);
		// In blitz the main button sends the move, and the player's board then replays in real
		// time.
		GameController.Instance.OnMainButtonClick();
		Assert.True(RunUntil(() => GameController.Instance.IsRealTimeReplaying));
		var seen = racer.Call("game/replay", "challengeId", game);
		// The racer is eligible for move 1, and the first action it sees is the walk to column 3.
		Assert.Equal(1, seen.GetProperty("eligibleMoveForCurrentUser").GetInt32());
		Assert.Equal(3, seen.GetProperty("moveDataList")[0].GetProperty("destinationPoint").GetProperty("q").GetInt32());

		// The other player's move, as it is made, on the waiting player's board.
		var enemy = MatchTests.UnitAt(4, 1);
		// A blitz action is sent on its own, as the last action with its game, move and count,
		// rather than as a whole map.
		racer.Call("api", "GAME_ID", game, "ELIGIBLE_MOVE", "1", "ACTIONS_COUNT", "1", "LAST_ACTION", new ApplyUnitAbilitiesAction(MatchTests.At(4, 1), MatchTests.At(3, 2)).ToData().ToJsonString());
		Assert.True(RunUntil(() => enemy.GetTile() == MatchTests.At(3, 2)));

		// The racer quitting ends the match as won for the player.
		racer.Call("game/quit", "challengeId", game);
		Assert.True(RunUntil(() => GameController.Instance.CurrentGameState == GameState.Won));
	}

	/// <summary>
	/// A friend's blitz challenge, accepted on its confirmation popup, opens the player's match in
	/// blitz mode and pairs the friend's game.
	/// </summary>
	[Fact]
	public void AFriendsBlitzChallengeIsConfirmedOnThePopupAndAcceptedBothPlayersMatchesAreBlitz()
	{
		var gui = SignInWithTeam("Challenged");
		RunUntil(WebSocketController.IsWebSocketConnectionAuthenticated);
		var friend = new OtherPlayer(server, "Challenger");
		string map = MapHelper.GetMultiMapJson(TeamsConfig.Instance.getTeamById(2));
		// The challenge carries a 30-second time limit along with the blitz flag.
		friend.Call("lobby/setup", "opponentId", PlayerPrefsExt.GetEncryptedInt("userId").ToString(), "team", "2", "map", map, "blitz", "1", "timeLimit", "30");

		// The challenge reaches the player as the blitz confirmation popup; it accepts and chooses its team.
		Assert.True(RunUntil(() => Object.FindObjectOfType<BlitzConfirmationPopup>() != null));
		Object.FindObjectOfType<BlitzConfirmationPopup>().SendMessage("DM_OnChoice1");
		SetUpAndStart(gui, false, true);

		// The player's match opens in blitz mode, and the friend's game is paired.
		Assert.True(RunUntil(() => GameController.Instance != null && GameController.Instance.CurrentTurn != null));
		Assert.Equal(OnlineGameMode.Blitz, GameController.onlineGameMode);
		// The friend's blitz game is compared with the state the pairing gives it.
		Assert.Equal(3, friend.Call("blitz/index").GetProperty("state").GetInt32());
	}

	/// <summary>
	/// A game offered to the player is listed as its turn. Once it ends elsewhere, the lobby shows
	/// the unseen-game notice.
	/// </summary>
	[Fact]
	public void AGameOfferedToThePlayerIsListedAsItsTurnAndOnceEndedAsUnseen()
	{
		var gui = SignIn("Host");
		var rival = new OtherPlayer(server, "Rival");
		// Rival challenges the signed-in player directly, so the game appears in the player's
		// lobby without the player setting anything up.
		rival.Call("lobby/setup", "opponentId", PlayerPrefsExt.GetEncryptedInt("userId").ToString(), "team", "1", "gameType", "0");
		var row = LobbyRows(gui, 1)[0];
		var lobby = gui.viewLobby.GetComponent<LobbyForm>();

		Assert.Equal(("Rival", "YOUR TURN"), (row.labelName.text, row.labelUpdateAt.text));
		Assert.Equal(1, lobby.currentGames.size);
		Assert.True(lobby.labelCurrent.activeSelf);
		Assert.False(lobby.labelWaiting.activeSelf);
		// With one current game, the current label shows and the first-game offer does not.
		Assert.False(lobby.startFirstGame.activeSelf);

		// The game ended on the other device: the unseen-game row shows it.
		string game = rival.Call("lobby/index").GetProperty("games")[0].GetProperty("IdGame").ToString();
		// The player's other device joins the game, which lets the rival's quit end it as a played
		// game.
		new OtherPlayer(server, "player@example.org", "secret").Call("lobby/setup", "challengeId", game, "team", "2");
		rival.Call("game/quit", "challengeId", game);
		gui.SM_ShowLobby();
		// Showing the lobby again fetches the ended game, and the unseen-game label is polled for.
		RunUntil(() => lobby.unseenGameLabel.activeSelf);

		Assert.Equal("%@ ended a game, please take a look", lobby.unseenGameLabel.GetComponent<LobbyUnseenGame>().infoLabel.text);
		Assert.Equal("You won. %@ moved %@", LobbyRows(gui, 1)[0].labelUpdateAt.text);
	}

	/// <summary>
	/// The opponent's profile opens from a lobby row and shows a new account's rating and wins.
	/// </summary>
	[Fact]
	public void ATapOnTheOpponentInALobbyRowOpensThatPlayersProfile()
	{
		var gui = SignIn("Watcher");
		new OtherPlayer(server, "Rival").Call("lobby/setup", "opponentId", PlayerPrefsExt.GetEncryptedInt("userId").ToString(), "team", "1", "gameType", "0");
		// Calls the row's profile handler directly, as a tap on the opponent's name does.
		LobbyRows(gui, 1)[0].OnShowUserProfilePopupEvent();

		Assert.True(RunUntil(() => PopupStack.popupsOpen && PopupStack.CurrentPopup.GetComponent<PlayerProfileInfo>() != null));
		var profile = PopupStack.CurrentPopup.GetComponent<PlayerProfileInfo>();
		Assert.Equal(new[] { "Rival", "1000", "0" }, new[] { profile.username.text, profile.elo.text, profile.wins.text });
	}

	/// <summary>
	/// A match opened from the lobby offers the spyglass before any shop screen has been shown.
	/// </summary>
	[Fact]
	public void ANewPlayersMatchOpenedFromALobbyRowOffersTheSpyglassFromTheBundledCatalogue()
	{
		// The game a friend set up, joined on the player's other device; no shop screen has asked the server's catalogue.
		var gui = SignIn("Newbie");
		var rival = new OtherPlayer(server, "Rival");
		rival.Call("lobby/setup", "opponentId", PlayerPrefsExt.GetEncryptedInt("userId").ToString(), "team", "1", "gameType", "0", "map", MapHelper.GetMultiMapJson(TeamsConfig.Instance.getTeamById(1)));
		string game = rival.Call("lobby/index").GetProperty("games")[0].GetProperty("IdGame").ToString();
		// The other device joins the game with team 2, so the signed-in client can open it
		// straight from its lobby row.
		new OtherPlayer(server, "player@example.org", "secret").Call("lobby/setup", "challengeId", game, "team", "2");
		LobbyRows(gui, 1)[0].SM_PlayGame();
		Assert.True(RunUntil(() => GameController.Instance != null && GameController.Instance.CurrentTurn != null));
		// Two clicks on the player's own team label count as the double click that opens the
		// popup.
		Assert.NotNull(MatchTests.Opens<SpyglassDescriptionPopup>(() => { HUD.Instance.SM_Team1LabelClicked(); HUD.Instance.SM_Team1LabelClicked(); }));
	}

	/// <summary>
	/// A player with no games sees the first-game offer in place of the list.
	/// </summary>
	[Fact]
	public void AnEmptyLobbyOffersTheFirstGameInPlaceOfTheList()
	{
		var gui = SignIn("Newcomer");
		var lobby = gui.viewLobby.GetComponent<LobbyForm>();
		gui.SM_ShowLobby();
		// The list is hidden only after the lobby's reply, so the wait is on that change.
		RunUntil(() => !lobby.gamesList.activeSelf);

		Assert.False(lobby.gamesList.activeSelf);
		Assert.True(lobby.startFirstGame.activeSelf);
		Assert.False(lobby.labelWaiting.activeSelf);
		Assert.Equal(0, lobby.grid.transform.childCount);
	}

	/// <summary>
	/// The extra card bought on the other device is the match's only extra card. The player uses it
	/// to heal the knight after the joiner's strike.
	/// </summary>
	[Fact]
	public void AnOnlineMatchHoldsTheExtraCardsThePlayerOwnsOneIsPlayedAndTheOpponentsLabelOffersTheSpyglass()
	{
		// The game is opened with the potion card owned.
		var joiner = OpenFromTheLobby("Extra", out string game, "card_potion_pirates");
		RunUntil(() => GameController.Instance != null && GameController.Instance.CurrentTurn != null);
		var hud = HUD.Instance;
		// The two label clicks are kept as delegates, so each double click below reads as two
		// calls.
		System.Action own = hud.SM_Team1LabelClicked, other = hud.SM_Team2LabelClicked;

		// The player set the game up: its team is team 1. Its label's double click shows its cards, the opponent's offers the spyglass.
		Assert.NotNull(MatchTests.Opens<ReinforcementContentPrefab>(() => { own(); own(); }));
		Assert.NotNull(MatchTests.Opens<SpyglassDescriptionPopup>(() => { other(); other(); }));

		// The player's knight walks; the other player's knight strikes it.
		var knight = MatchTests.UnitAt(1, 1);
		MatchTests.Tap(1, 1); MatchTests.Tap(3, 1);
		hud.SM_SubmitTurn();
		Object.FindObjectOfType<ConfirmPopup>().SendMessage("DM_OnChoice1");
		RunUntil(() => !GameController.IsPlayerTurn());
		var map = joiner.Call("game/replay", "challengeId", game).GetProperty("currentRoundDataMap").GetString().toObject<Map>();
		// The joiner strikes (3,1), the tile the knight walked to.
		map.actions = new System.Collections.Generic.List<GameActionData> { new ApplyUnitAbilitiesAction(MatchTests.At(4, 1), MatchTests.At(3, 1)).ToData() };
		joiner.Call("api", "challengeId", game, "GameWonLostDraw", "0", "Map", MiniJSON.jsonEncode(map));
		// Waits until the replay is over and the strike has lowered the knight below 10.
		RunUntil(() => GameController.IsPlayerTurn() && !GameController.Instance.IsReplaying() && knight.CurrentHealth < 10);
		int hurt = knight.CurrentHealth;

		// The potion the player owns is its one extra card; played on its knight, it heals 40% of its health and is used up.
		var potion = GameController.Instance.CurrentDeck.cards.Single(c => c.IsExtra);
		// The extra card's uid and its single use, as the deck holds it.
		Assert.Equal((81, 1), (potion.uid, potion.Counter));
		Assert.Same(potion, potion.viewObj.GetComponent<CardViewExtraController>().card);
		// Selecting the card goes through the message router, as its view does, and the tap on the
		// knight's tile plays it.
		MessageRouter.Broadcast(EventNames.OnCardSelect, potion);
		MatchTests.Tap(3, 1);
		Assert.Equal(0, potion.Counter);
		Assert.Equal(1, GameController.Instance.GetActionsCount());
		// The heal is checked against the health read after the strike: exactly 4 more.
		Assert.True(RunUntil(() => knight.CurrentHealth == hurt + 4));
	}
}
