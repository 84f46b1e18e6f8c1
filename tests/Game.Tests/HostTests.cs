using System;
using GameServerStandIn;
using UnityEngine;
using Xunit;

public class HostTests : ServerTest
{
	[Fact]
	public void TheMainSceneConnectsShowsTheSplashAndASignedUpPlayerIsAuthenticated()
	{
		GameHost.Start(DataPath);
		RunUntil(() => NetworkController.IsConnected);

		Assert.Equal("Main", Application.loadedLevelName);
		Assert.True(NetworkController.IsConnected);
		Assert.Equal("Splash", GlobalController.Instance.GetCurrentView());
		Assert.True(NetworkController.Instance.IsAppUnblocked);

		var signup = GUIController.Instance.viewSignup.GetComponent<LoginForm>();
		signup.Mode = LoginForm.Methods.Signup;
		signup.email = "host@example.org";
		signup.password = "secret";
		signup.SM_OnSubmit();
		RunUntil(() => NetworkController.IsAuthenticated);

		Assert.True(NetworkController.IsAuthenticated);
	}

	[Fact]
	public void AHotSeatGameContinuedFromTheMenuLoadsTheGameSceneWithItsMatchRunning()
	{
		GameHost.Start(DataPath);
		RunUntil(() => Application.loadedLevelName == GameHost.MainScene);
		var map = new Map { idMapInfo = 1, grid = new HexGridData { Width = 5, Height = 3 } };
		HotSeatController.Instance.InitData();
		HotSeatController.Instance.currentHotSeatData = new GameData { team1Id = 1, team2Id = 2, CurrentMap = map, SaveDeck1 = new Hand { deck = new DeckDataJson() }, SaveDeck2 = new Hand { deck = new DeckDataJson() } };
		GameController.gameMode = GameMode.HotSeat;
		GameController.SaveGame(HotSeatController.Instance.currentHotSeatData);

		GUIController.Instance.viewHotSeat.GetComponent<HotSeatForm>().SM_ContinueGame();
		RunUntil(() => GameController.Instance != null && GameController.Instance.CurrentTurn != null);

		Assert.Equal(GameHost.GameScene, Application.loadedLevelName);
		Assert.Equal(GameState.Playing, GameController.Instance.CurrentGameState);
		Assert.NotNull(HUD.Instance);
		Assert.Equal(5, GridManager.Instance.Grid.Width);
		Assert.Equal(3, GridManager.Instance.Grid.Height);
	}
}
