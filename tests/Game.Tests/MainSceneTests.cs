/*
 * Drives the main menu scene through popups, back-key navigation, a version check at start and the
 * first-launch popup, running frames through PlayerLoop between actions.
 */
using UnityEngine;
using Xunit;

public class MainSceneTests : ServerTest
{

	[Fact]
	public void AConfirmPopupAnswersNoThenYesAndAClickOnTheShadeClosesTheTopPopup()
	{
		var gui = SignIn("Ann");
		var hotSeat = gui.viewHotSeat.GetComponent<HotSeatForm>();
		hotSeat.SM_StartNewGame();
		var popup = PopupStack.CurrentPopup.GetComponent<ConfirmPopup>();
		Assert.Equal(Localization.Localize(LanguageKeys.Yes), popup.txtYes);
		// Cancel on the confirm popup closes it after one frame without starting the game.
		popup.SendMessage("SM_OnCancel");
		PlayerLoop.RunFrame();
		Assert.False(PopupStack.popupsOpen);

		hotSeat.SM_StartNewGame();
		// Choice 1 is the yes answer, which leads on to team selection.
		PopupStack.CurrentPopup.SendMessage("DM_OnChoice1");
		Assert.True(RunUntil(() => GlobalController.Instance.GetCurrentView() == "SelectTeam"));

		PopupStack.Instance.ShowMessage("TXT_MESSAGE");
		var message = PopupStack.CurrentPopup;
		PlayerLoop.RunFrames(30);
		Assert.True(PopupStack.Instance.shaderSimple.activeInHierarchy);
		PopupStack.Instance.shaderSimple.SendMessage("OnClick");
		PlayerLoop.RunFrame();
		// Unity's overloaded == reports a destroyed object as null, which Assert.Null on the
		// reference would not see.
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
		// Each Escape press must land one screen further back, in the reverse order of the three
		// forms shown.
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
		// The connection stays closed while the required version is newer than the client's.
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
}
