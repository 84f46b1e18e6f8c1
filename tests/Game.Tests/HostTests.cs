using System;
using GameServerStandIn;
using UnityEngine;
using Xunit;

public class HostTests : PlayerTest
{
	readonly GameServer server = GameServer.Start(0);

	public HostTests()
	{
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.BaseUrl);
	}

	public override void Dispose()
	{
		base.Dispose();
		server.Stop();
	}

	static void RunUntil(Func<bool> done, int frames = 600)
	{
		for (int i = 0; i < frames && !done(); i++)
		{
			PlayerLoop.RunFrame();
			System.Threading.Thread.Sleep(2);
		}
	}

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
