using UnityEngine;
using Xunit;

public class MainSceneTests : ServerTest
{
	[Fact]
	public void AHotSeatGameContinuedFromTheMenuRunsInTheGameSceneAndTheBackKeyReturnsToALiveMenu()
	{
		StartMenu();
		var map = new Map { idMapInfo = 1, grid = new HexGridData { Width = 5, Height = 3 } };
		HotSeatController.Instance.InitData();
		HotSeatController.Instance.currentHotSeatData = new GameData { team1Id = 1, team2Id = 2, CurrentMap = map, SaveDeck1 = new Hand { deck = new DeckDataJson() }, SaveDeck2 = new Hand { deck = new DeckDataJson() } };
		GameController.gameMode = GameMode.HotSeat;
		GameController.SaveGame(HotSeatController.Instance.currentHotSeatData);
		GUIController.Instance.viewHotSeat.GetComponent<HotSeatForm>().SM_ContinueGame();
		Assert.True(RunUntil(() => GameController.Instance != null && GameController.Instance.CurrentTurn != null && !SceneLoader.Instance.IsLoading));
		Assert.Equal(GameHost.GameScene, Application.loadedLevelName);
		Assert.Equal(GameState.Playing, GameController.Instance.CurrentGameState);
		Assert.NotNull(HUD.Instance);
		Assert.Equal(5, GridManager.Instance.Grid.Width);

		Input.SetKeyDown(KeyCode.Escape);
		Assert.True(RunUntil(() => Application.loadedLevelName == GameHost.MainScene && !SceneLoader.Instance.IsLoading));

		var gui = GUIController.Instance;
		Assert.True(gui != null && gui.gameObject.activeInHierarchy);
		Assert.Equal("Splash", GlobalController.Instance.GetCurrentView());
		gui.SM_ShowHotSeatForm();
		Assert.True(RunUntil(() => GlobalController.Instance.GetCurrentView() == "HotSeat"));
		Assert.True(gui.viewHotSeat.activeSelf);
	}

	[Fact]
	public void AConfirmPopupAnswersNoThenYesAndAClickOnTheShadeClosesTheTopPopup()
	{
		var gui = SignIn("Ann");
		var hotSeat = gui.viewHotSeat.GetComponent<HotSeatForm>();
		hotSeat.SM_StartNewGame();
		var popup = PopupStack.CurrentPopup.GetComponent<ConfirmPopup>();
		Assert.Equal(Localization.Localize(LanguageKeys.Yes), popup.txtYes);
		popup.SendMessage("SM_OnCancel");
		PlayerLoop.RunFrame();
		Assert.False(PopupStack.popupsOpen);

		hotSeat.SM_StartNewGame();
		PopupStack.CurrentPopup.SendMessage("DM_OnChoice1");
		Assert.True(RunUntil(() => GlobalController.Instance.GetCurrentView() == "SelectTeam"));

		PopupStack.Instance.ShowMessage("TXT_MESSAGE");
		var message = PopupStack.CurrentPopup;
		PopupStack.Instance.shaderSimple.SendMessage("OnClick");
		PlayerLoop.RunFrame();
		Assert.True(message == null);
	}

	[Fact]
	public void TheBackKeyWalksBackThroughThreeScreens()
	{
		var gui = StartMenu();
		gui.SM_ShowHotSeatForm();
		gui.SM_ShowLoginForm();
		gui.SM_ShowSignUpForm();
		Assert.True(RunUntil(() => GlobalController.Instance.GetCurrentView() == "Signup"));
		foreach (var view in new[] { "Login", "HotSeat", "Splash" })
		{
			Input.SetKeyDown(KeyCode.Escape);
			Assert.True(RunUntil(() => GlobalController.Instance.GetCurrentView() == view));
		}
		Assert.False(PopupStack.popupsOpen);
	}

	[Fact]
	public void ANewerRequiredVersionShowsTheNewVersionPopup()
	{
		server.RequiredVersion = "999";
		GameHost.Start(DataPath);
		Assert.True(RunUntil(() => PopupStack.popupsOpen && PopupStack.CurrentPopup.name.StartsWith("NewVersionAvailable")));
		Assert.False(NetworkController.IsConnected);
	}

	[Fact]
	public void AConnectedPlayersSecondMenuLoadShowsTheFirstLaunchPopupOnce()
	{
		StartMenu();
		Assert.Null(Object.FindObjectOfType<FirstLaunchPopup>());
		SceneLoader.LoadMainMenu();
		Assert.True(RunUntil(() => Object.FindObjectOfType<FirstLaunchPopup>() != null));
		SceneLoader.LoadMainMenu();
		Assert.True(RunUntil(() => !SceneLoader.Instance.IsLoading));
		Assert.Null(Object.FindObjectOfType<FirstLaunchPopup>());
	}

	[Fact]
	public void PopupsCloseTopFirstAndABubblingOneTakesThoseBelowDownToAStop()
	{
		StartMenu();
		var stack = PopupStack.Instance;
		bool confirmed = false;
		stack.ShowTimerConfirmPopup("TXT_QUIT_GAME", null, () => confirmed = true, 60f);
		var confirm = PopupStack.CurrentPopup;
		stack.ShowMessage("first");
		var first = PopupStack.CurrentPopup;
		stack.ShowMessage("second");
		var second = PopupStack.CurrentPopup;
		Assert.False(confirm.activeSelf);
		Assert.False(first.activeSelf);
		Assert.True(second.activeSelf);

		second.SendMessage("SM_ClosePopup");
		PlayerLoop.RunFrame();
		Assert.True(first == null);
		Assert.True(second == null);
		Assert.Same(confirm, PopupStack.CurrentPopup);
		Assert.True(confirm.activeSelf);

		confirm.SendMessage("DM_OnChoice1");
		PlayerLoop.RunFrame();
		Assert.True(confirmed);
		Assert.False(PopupStack.popupsOpen);
		Assert.True(confirm == null);
	}

	[Fact]
	public void AnOnlineSubmitFailsWhenTheServerCannotBeReached()
	{
		StartMenu();
		NetworkController.Instance.currentGame = new GameResponse();
		var submit = new GameSubmitState();
		submit.OnStart(null);
		Assert.True(submit.IsSubmitting);

		server.Stop();
		NetworkController.Instance.UpdateProfile();
		Assert.True(RunUntil(() => !submit.IsSubmitting));
		Assert.False(NetworkController.IsConnected);
	}
}
