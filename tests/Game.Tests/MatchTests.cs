/*
 * Plays hot-seat matches from the menu through taps sent as GridManager's unit-select message. It
 * checks moves, attacks, the three-action limit, undo, win and loss, saved turns and their replay,
 * the HUD's popups and bars, and the in-game camera. Helpers find tiles by grid position and the
 * character on a tile, and every tap runs sixty frames so its animation finishes before the next
 * assert.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Matches in the host's Game scene, entered as the menu enters them. A new hot-seat game is played on the
/// shipped map: each side's knights (10 health, a move of two, an attack of 4 beside them) at (1,1) and (1,3),
/// and (4,1) and (4,3), their victory units at (0,2) and (6,2).
/// </summary>
public class MatchTests : ServerTest
{
	/// <summary>
	/// Only the character on the tile is returned, skipping any other unit there; Find gives null
	/// when no character stands on it.
	/// </summary>
	internal static BaseUnit UnitAt(int q, int r) { return At(q, r).GetUnits().Find(unit => unit is BaseCharacter); }

	internal static Tile At(int q, int r) { return GridManager.Instance.Grid.GetTileByGridPosition(q, r); }

	/// <summary>A tap on the tile, as GridManager reports it, then frames until the action has played.</summary>
	internal static void Tap(int q, int r)
	{
		MessageManager.SendWithArgument(EventNames.OnUnitSelect, At(q, r));
		PlayerLoop.RunFrames(60);
	}

	static GameController Game { get { return GameController.Instance; } }

	[Fact]
	public void ANewHotSeatGameFromTheMenuStartsWithEachSidesUnitsAndAHandOfCards()
	{
		NewHotSeatGame();

		Assert.Equal(GameHost.GameScene, Application.loadedLevelName);
		Assert.Equal(Team.TEAM_1, Game.CurrentTeam);
		foreach (var team in new[] { Team.TEAM_1, Team.TEAM_2 })
		{
			var units = BaseUnit.GetAllUnits().FindAll(unit => unit.team == team);
			Assert.Equal(2, units.FindAll(unit => unit is Character).Count);
			Assert.Equal(1, VictoryUnit.GetCount(team));
			Assert.All(units, unit => Assert.IsType<IdleState>(((BaseCharacter)unit).CurrentState));
		}
		Assert.Equal(2, Game.CurrentDeck.GetAllAliveInHandCards().Count);
		Assert.Equal("Player 2", HotSeatController.Instance.currentHotSeatData.storagePlayerName2);
	}

	[Fact]
	public void AUnitMovesWithinItsRangeOnlyOntoAFreeTileAndAttacksAnEnemyBesideIt()
	{
		NewHotSeatGame();
		var knight = UnitAt(1, 1);
		var enemy = UnitAt(4, 1);

		// A target three columns off is past the move of two, and (1,3) holds the other knight, so
		// neither pair of taps moves anything or counts as an action.
		Tap(1, 1); Tap(4, 0);
		Tap(1, 1); Tap(1, 3);
		Assert.Equal(0, Game.GetActionsCount());
		Assert.Same(At(1, 1), knight.GetTile());

		// (3,1) is two steps away and (4,1) is beside the enemy knight, so the attack takes 4 of
		// its 10 health: 10 - 4 = 6, after two actions.
		Tap(1, 1); Tap(3, 1);
		Assert.Same(At(3, 1), knight.GetTile());
		Tap(3, 1); Tap(4, 1);

		Assert.Equal(6, enemy.CurrentHealth);
		Assert.Equal(2, Game.GetActionsCount());
	}

	[Fact]
	public void AUnitCardPlayedFromTheHandPutsItsUnitOnTheTappedTile()
	{
		NewHotSeatGame();
		var card = Game.CurrentDeck.GetAllAliveInHandCards()[0];

		MessageRouter.Broadcast(EventNames.OnCardSelect, card);
		Tap(2, 2);

		var knight = UnitAt(2, 2);
		Assert.IsType<Character>(knight);
		Assert.Equal(Team.TEAM_1, knight.team);
		Assert.True(card.IsUsed);
		Assert.Equal(1, Game.GetActionsCount());
	}

	[Fact]
	public void UndoPutsTheUnitBackAndTheMatchGoesOn()
	{
		NewHotSeatGame();
		var knight = UnitAt(1, 1);
		// Two moves, (1,1) to (2,1) and then on to (3,1); undo takes back only the second.
		Tap(1, 1); Tap(2, 1);
		Tap(2, 1); Tap(3, 1);

		Game.UndoLastAction();
		PlayerLoop.RunFrames(5);

		Assert.Equal(1, Game.GetActionsCount());
		Assert.Same(At(2, 1), knight.GetTile());
		Assert.Equal(GameState.Playing, Game.CurrentGameState);
		Tap(2, 1); Tap(3, 0);
		Assert.Same(At(3, 0), knight.GetTile());
	}

	[Fact]
	public void TheSkipBubbleShowsWhileAWalkPlaysAndHidesOnceItEnds()
	{
		NewHotSeatGame();
		var bubble = HUD.Instance.skipPopup.GetComponentInChildren<UIBalloon>();
		Assert.Equal(0f, bubble.alpha);
		// Both selects are sent without Tap's frames so the check catches the walk while it plays.
		MessageManager.SendWithArgument(EventNames.OnUnitSelect, At(1, 1));
		MessageManager.SendWithArgument(EventNames.OnUnitSelect, At(3, 1));
		PlayerLoop.RunFrames(5);
		Assert.Equal(1f, bubble.alpha);

		// A hundred more frames let the walk finish, and both balloon and label must fade back to
		// zero.
		PlayerLoop.RunFrames(100);
		Assert.Equal(0f, bubble.alpha);
		Assert.Equal(0f, HUD.Instance.skipPopup.GetComponentInChildren<UILabel>().alpha);
	}

	[Fact]
	public void ThreeActionsAreAllATurnMayDo()
	{
		NewHotSeatGame();
		// Three moves back and forth between (1,1) and (2,1) use the whole turn, after which
		// CheckInput refuses further input.
		Tap(1, 1); Tap(2, 1);
		Tap(2, 1); Tap(1, 1);
		Tap(1, 1); Tap(2, 1);
		Assert.Equal(3, Game.GetActionsCount());
		Assert.False(Game.CheckInput());

		// The fourth move is ignored: the count stays at 3 and a character is still on (2,1).
		Tap(2, 1); Tap(1, 1);

		Assert.Equal(3, Game.GetActionsCount());
		Assert.Same(At(2, 1), UnitAt(2, 1).GetTile());
	}

	[Fact]
	public void TheMatchIsWonWhenTheOpponentsVictoryUnitFallsNotBefore()
	{
		NewHotSeatGame();
		// Killing a knight leaves the match going; only the fall of team 2's victory unit at (6,2)
		// ends it in a win.
		UnitAt(4, 1).UnitChangeHp(0);
		Assert.Equal(GameState.Playing, Game.CurrentGameState);

		At(6, 2).GetUnit().UnitChangeHp(0);
		Assert.Equal(GameState.Won, Game.CurrentGameState);
	}

	[Fact]
	public void AHitOnTheEnemysVictoryUnitMovesItsTeamsLifeBar()
	{
		NewHotSeatGame();
		// Two moves of two and an attack bring the knight beside (6,2). The victory unit drops
		// from 12 to 8, so the bar reads 8/12, about 0.667, checked to three decimals, while team
		// 1's bar stays full.
		Tap(1, 1); Tap(3, 1);
		Tap(3, 1); Tap(5, 1);
		Tap(5, 1); Tap(6, 2);

		Assert.Equal(8, At(6, 2).GetUnit().CurrentHealth);
		Assert.Equal(8f / 12f, HUD.Instance.team2HealthBar.value, 3);
		Assert.Equal(1f, HUD.Instance.team1HealthBar.value);
	}

	[Fact]
	public void SurrenderingLosesTheMatch()
	{
		NewHotSeatGame();
		Game.Surrender();
		PlayerLoop.RunFrames(10);
		Assert.Equal(GameState.Lost, Game.CurrentGameState);
	}

	[Fact]
	public void AHotSeatTurnIsSavedForTheOtherPlayerWhoTakesTheDeviceBehindTheBlackScreen()
	{
		NewHotSeatGame();
		Tap(1, 1); Tap(3, 1);
		// Ending the turn hands over to team 2 behind the black screen and saves the game in
		// PlayerPrefs, which is read back here.
		Game.OnMainButtonClick();
		PlayerLoop.RunFrames(10);

		Assert.Equal(Team.TEAM_2, Game.CurrentTeam);
		Assert.True(HUD.Instance.BlackScreen.activeSelf);
		var saved = PlayerPrefsExt.GetString(PPConst.GameData).toObject<GameData>();
		Assert.Equal(1, saved.numberCurrentTurn);
		Assert.False(saved.isFirstPlayer);
		Assert.Equal("Player 2", saved.storagePlayerName2);
		// The save holds the one move made this turn and six grid items, as many as the units the
		// map starts with.
		Assert.Single(saved.CurrentMap.actions);
		Assert.Equal(6, saved.CurrentMap.grid.gridItems.Count);
	}

	/// <summary>Team 1 moved its knight from (1,1) to (3,1) and ended the turn; the other player took the device, or the players left and continued the game from the menu's hot-seat screen.</summary>
	void PlayATurnAndContinue(bool fromTheMenu)
	{
		var gui = NewHotSeatGame();
		Tap(1, 1); Tap(3, 1);
		Game.OnMainButtonClick();
		PlayerLoop.RunFrames(10);
		// The controller from before the handover is kept, so the wait below ends only on a new
		// one with a turn set up.
		var before = Game;
		if (fromTheMenu)
		{
			HUD.Instance.SM_Exit();
			RunUntil(() => Application.loadedLevelName == GameHost.MainScene && GUIController.Instance != null);
			GUIController.Instance.SendMessage("SM_MilitaryPatches");
			GUIController.Instance.viewHotSeat.GetComponent<HotSeatForm>().SM_ContinueGame();
		}
		else HUD.Instance.SM_ClickOnBlackScreen();
		RunUntil(() => Game != null && Game != before && Game.CurrentTurn != null);
	}

	[Fact]
	public void AContinuedHotSeatGameLoadsTheBoardItsLastTurnStartedFromReplaysThatTurnAndKeepsItsPlayers()
	{
		PlayATurnAndContinue(true);

		// Continuing loads the board as it stood at the turn's start, so unit 1, the knight, is
		// back on (1,1) while team 1's turn replays.
		Assert.Equal(6, BaseUnit.GetAllUnits().Count);
		Assert.Same(At(1, 1), BaseUnit.FindUnitById(1).GetTile());
		Assert.True(Game.IsReplaying());
		Assert.Equal(Team.TEAM_1, Game.CurrentTeam);
		Assert.Equal(1, Game.numberCurrentTurn);

		// The other player's turn is saved with the teams and names the game was set up with.
		RunUntil(() => !Game.IsReplaying() && !HUD.IsReplayAnimationPlaying);
		// Team 2's knight steps from (4,1) to (4,2) before the turn ends, and the next turn goes
		// back to the first player.
		Tap(4, 1); Tap(4, 2);
		Game.OnMainButtonClick();
		PlayerLoop.RunFrames(10);
		var saved = PlayerPrefsExt.GetString(PPConst.GameData).toObject<GameData>();
		Assert.Equal(1, saved.team2Id);
		Assert.Equal("Player 2", saved.storagePlayerName2);
		Assert.True(saved.isFirstPlayer);
	}

	[Fact]
	public void AReplayedTurnEndsWithItsMovesMadeAndTheOtherPlayerMoves()
	{
		PlayATurnAndContinue(false);
		// Continuing behind the black screen replays team 1's move, then leaves team 2 with no
		// actions spent and free to move.
		RunUntil(() => !Game.IsReplaying() && !HUD.IsReplayAnimationPlaying);

		Assert.Same(At(3, 1), BaseUnit.FindUnitById(1).GetTile());
		Assert.Equal(Team.TEAM_2, Game.CurrentTeam);
		Assert.Equal(0, Game.GetActionsCount());
		Tap(4, 1); Tap(4, 2);
		Assert.Same(At(4, 2), UnitAt(4, 2).GetTile());
		Assert.Equal(Team.TEAM_2, UnitAt(4, 2).team);
	}

	[Fact]
	public void ANewerRequiredVersionShowsTheNewVersionPopupInAMatch()
	{
		NewHotSeatGame();
		// Raising the required version mid-match and refreshing preferences must open the match's
		// own version popup, whose name prefix differs from the menu's.
		server.RequiredVersion = "999";
		NetworkController.Instance.UpdatePreferences();

		Assert.True(RunUntil(() => PopupStack.popupsOpen && PopupStack.CurrentPopup.name.StartsWith("newVersionAvailablePopup")));
	}

	[Fact]
	public void LeavingTheMatchReturnsToALiveMenu()
	{
		NewHotSeatGame();

		HUD.Instance.SM_Exit();
		RunUntil(() => Application.loadedLevelName == GameHost.MainScene && GUIController.Instance != null);
		PlayerLoop.RunFrames(30);

		Assert.Null(GameController.Instance);
		Assert.Equal("Splash", GlobalController.Instance.GetCurrentView());
	}

	[Fact]
	public void TheCameraFollowsAMovingUnitAndTheMouseDragsAndZoomsIt()
	{
		NewHotSeatGame();
		GameSettings.Instance.isCameraFollowingActionsActive = true;
		var camera = InGameCamera.Instance;
		var knight = UnitAt(1, 1);
		Tap(1, 1);
		MessageManager.SendWithArgument(EventNames.OnUnitSelect, At(3, 1));
		// Twenty-five frames in, the knight is between tiles and the camera's target sits on it.
		PlayerLoop.RunFrames(25);
		Assert.True(camera.IsCameraFollowing());
		Assert.Equal(knight.transform.position, camera.target.position);
		Assert.NotEqual(At(1, 1).GetPosition(), knight.transform.position);
		// A hundred more frames end the walk, and the camera stops following.
		PlayerLoop.RunFrames(100);
		Assert.False(camera.IsCameraFollowing());

		// A drag to the right with the left button held pulls the board along: the point looked at moves left.
		float x = camera.target.position.x;
		DragRight();
		Assert.True(camera.target.position.x < x);
		Input.SetMouseButton(0, true);
		PlayerLoop.RunFrames(60);

		float distance = Vector3.Distance(camera.transform.position, camera.target.position);
		// Twenty frames of +0.1 on the scroll axis must bring the camera closer to its target.
		for (int i = 0; i < 20; i++)
		{
			Input.SetAxis("Mouse ScrollWheel", 0.1f);
			PlayerLoop.RunFrame();
		}
		Assert.True(Vector3.Distance(camera.transform.position, camera.target.position) < distance);
	}
	[Fact]
	public void TheCameraFollowsAUnitWalkingAwayFromThePointItLooksAt()
	{
		NewHotSeatGame();
		GameSettings.Instance.isCameraFollowingActionsActive = true;
		PlayerLoop.RunFrames(60);
		var camera = InGameCamera.Instance;
		var knight = UnitAt(1, 1);
		// The camera's target is put on the knight's start, so the walk leads away from the point
		// the camera looks at.
		camera.target.position = knight.transform.position;
		Tap(1, 1);
		MessageManager.SendWithArgument(EventNames.OnUnitSelect, At(3, 1));
		PlayerLoop.RunFrames(25);
		Assert.True(camera.IsCameraFollowing());
		Assert.NotEqual(At(1, 1).GetPosition(), knight.transform.position);
		Assert.Equal(knight.transform.position, camera.target.position);
	}

	/// <summary>A player's click (or clicks) that opens a popup carrying T, which its close button closes.</summary>
	internal static T Opens<T>(System.Action click) where T : Component
	{
		click();
		Assert.True(RunUntil(() => PopupStack.popupsOpen));
		PlayerLoop.RunFrames(10);
		// The component is looked up while the popup is still open; the close button must then
		// empty the stack.
		var popup = PopupStack.CurrentPopup.GetComponentInChildren<T>();
		PopupStack.CurrentPopup.GetComponent<Popup>().SM_ClosePopup();
		Assert.True(RunUntil(() => !PopupStack.popupsOpen));
		return popup;
	}

	[Fact]
	public void ATeamsLabelAndAUnitShowTheirInfoAndTheUndoButtonTakesBackAMove()
	{
		NewHotSeatGame();
		var hud = HUD.Instance;

		Assert.Equal("Anna", Opens<UserInfoPopup>(hud.SM_Team1LabelClicked).labelNickName.text);
		// Hovering over the knight's tile opens the unit info popup.
		Assert.NotNull(Opens<UnitInfoPopup>(() => MessageManager.SendWithArgument(EventNames.OnUnitMouseOver, At(1, 1))));
		// A press held on a hand card's view shows the card's info.
		var card = Game.CurrentDeck.GetAllAliveInHandCards()[0];
		Assert.NotNull(Opens<UnitInfoPopup>(() => card.viewObj.SendMessage("OnPress", true)));
		card.viewObj.SendMessage("OnPress", false);

		// Each knight makes one move. Undo takes back the later one, returning the second knight
		// to (1,3) and leaving one action counted.
		Tap(1, 1); Tap(2, 1); PlayerLoop.RunFrames(60);
		Tap(1, 3); Tap(2, 3); PlayerLoop.RunFrames(60);
		Assert.True(hud.undoButton.GetComponent<UIButton>().isEnabled);
		hud.undoButton.SendMessage("OnClick");
		PlayerLoop.RunFrames(120);
		Assert.Equal(1, Game.GetActionsCount());
		Assert.Same(At(1, 3), UnitAt(1, 3).GetTile());
		// Undo stays on offer for the move left.
		Assert.True(hud.undoButton.GetComponent<UIButton>().isEnabled);
	}
}
