using UnityEngine;
using Xunit;

public class MainSceneTests : ServerTest
{
	[Fact]
	public void AHotSeatMatchLoadedAndLeftReturnsToALiveMenu()
	{
		StartMenu();
		var map = new Map { idMapInfo = 1, grid = new HexGridData { Width = 5, Height = 3 } };
		HotSeatController.Instance.InitData();
		HotSeatController.Instance.currentHotSeatData = new GameData { team1Id = 1, team2Id = 2, CurrentMap = map, SaveDeck1 = new Hand { deck = new DeckDataJson() }, SaveDeck2 = new Hand { deck = new DeckDataJson() } };
		GameController.gameMode = GameMode.HotSeat;
		GameController.SaveGame(HotSeatController.Instance.currentHotSeatData);
		GUIController.Instance.viewHotSeat.GetComponent<HotSeatForm>().SM_ContinueGame();
		Assert.True(RunUntil(() => GameController.Instance != null && GameController.Instance.CurrentTurn != null && !SceneLoader.Instance.IsLoading));

		HUD.Instance.LeaveGameByRecipientEvent();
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
}
