/*
 * Walks the menu's screens, view path and popup stack. It also spins the wheel of fortune against
 * the prizes GameServer holds, reading balances from encrypted PlayerPrefs before and after.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using GameServerStandIn;
using UnityEngine;
using Xunit;

public class MenuTests : ServerTest
{
	static string Screen() { return GlobalController.Instance.GetCurrentView(); }

	[Fact]
	public void AScreenOpensOverTheLobbyAndBackReturnsToTheLobby()
	{
		var gui = SignIn("Walker");
		gui.SM_ShowLobby();
		gui.SM_ShowProfile();
		PlayerLoop.RunFrames(10);

		Assert.Equal("Profile", Screen());
		Assert.True(gui.viewProfile.activeSelf);
		Assert.False(gui.viewLobby.activeSelf);

		// Back leaves the profile and reactivates the lobby view it covered.
		gui.SM_OnBack();
		PlayerLoop.RunFrames(10);

		Assert.Equal("Lobby", Screen());
		Assert.True(gui.viewLobby.activeSelf);
		Assert.False(gui.viewProfile.activeSelf);
	}

	[Fact]
	public void BackPassesOverScreensKeptOffThePathAndAScreenOnThePathIsNotPushedTwice()
	{
		var gui = SignIn("Pathfinder");
		gui.SM_ShowLobby();
		gui.SM_ShowChallengeForm();
		gui.SM_ShowLeaderboards();
		PlayerLoop.RunFrames(10);

		// Challenge and Leaderboards are kept off the back path, so one back from Leaderboards
		// skips the challenge screen and lands on the lobby.
		gui.SM_OnBack();
		PlayerLoop.RunFrames(10);

		Assert.Equal("Lobby", Screen());
		Assert.False(gui.viewChallenge.activeSelf);
		Assert.False(gui.viewLeaderboards.activeSelf);

		gui.SM_ShowProfile();
		gui.SM_ShowLobby();
		// Showing the lobby again after the profile leaves the path as lobby then splash: the
		// lobby appears once and the profile is not kept on it.
		Assert.Equal(new[] { ViewType.Lobby, ViewType.Splash }, gui.viewPath.ToArray().Select(v => v.type));
	}

	[Fact]
	public void AScreenThatNeedsAProfileShowsTheNameScreenToAPlayerWithoutANameAndANameTakenThereGoesOn()
	{
		var gui = SignIn("");
		gui.SM_ShowProfile();
		PlayerLoop.RunFrames(10);

		// A player signed in with an empty name is sent to the nickname screen instead of the
		// profile.
		Assert.Equal("Nickname", Screen());
		Assert.False(gui.viewProfile.activeSelf);

		var form = gui.viewName.GetComponent<NameForm>();
		form.Username.value = "Latecomer";
		form.SM_OnSubmit();
		RunUntil(() => Screen() != "Nickname");

		// Once the name is taken, the menu goes to the splash view, not on to the profile.
		Assert.Equal("Splash", Screen());
		Assert.Equal("Latecomer", NicknamesController.GetPlayerNickname());
	}

	[Fact]
	public void APopupStackedOverAnotherClosesAndTheOneBelowShowsAgain()
	{
		StartMenu();
		var stack = PopupStack.Instance;
		stack.ShowTimerConfirmPopup("first", null, null, 0f);
		var first = PopupStack.CurrentPopup;
		stack.ShowMessage("second");
		var second = PopupStack.CurrentPopup;
		PlayerLoop.RunFrame();

		Assert.NotSame(first, second);
		Assert.False(first.activeSelf);

		second.GetComponent<Popup>().SM_ClosePopup();
		PlayerLoop.RunFrame();

		Assert.True(second == null);
		Assert.Same(first, PopupStack.CurrentPopup);
		Assert.True(first.activeSelf);
	}

	[Fact]
	public void ClosingAPopupClosesThoseBelowUpToOneThatStopsItAndACancelHandlerReplacesTheClose()
	{
		StartMenu();
		var stack = PopupStack.Instance;
		stack.ShowMessage("first");
		var first = PopupStack.CurrentPopup;
		stack.ShowMessage("second");
		// ClosePopUp on the top popup also closes the one below, since neither stops the close,
		// and this leaves the stack empty.
		stack.ClosePopUp();
		PlayerLoop.RunFrame();

		Assert.False(PopupStack.popupsOpen);
		Assert.True(first == null);

		bool cancelled = false;
		// With a cancel handler, the close button runs the handler instead of closing, so the
		// popup stays open.
		stack.ShowMessage("third", () => cancelled = true);
		PopupStack.CurrentPopup.GetComponent<Popup>().SM_ClosePopup();

		Assert.True(cancelled);
		Assert.True(PopupStack.popupsOpen);
	}

	[Fact]
	public void TheWheelOpensWithTheDaysFreeSpinTurnsToThePrizeTheServerChoseAndRefusesASecondSpin()
	{
		var gui = SignIn("Spinner");
		// Balances are read before the spin so the prize can be checked as a difference.
		int coins = PlayerPrefsExt.GetEncryptedInt("userCoins"), crystals = PlayerPrefsExt.GetEncryptedInt("userGems");
		gui.SendMessage("WheelOfFortuneDataLoaded");
		RunUntil(() => Application.loadedLevelName == GameHost.WheelScene);
		var wheel = UnityEngine.Object.FindObjectOfType<WheelOfFortune>();
		PlayerLoop.RunFrame();

		Assert.EndsWith(" 1", wheel._freeSpinsLabel.text);
		// Each segment's slot shows its prize's icon.
		Assert.Equal(wheel.wheel.wheelConfig.Select(n => GameServer.WheelPrizes[n - 1].Sku), wheel.slots.Select(s => s.GetComponent<UISprite>().spriteName));

		WheelResponse answer = null;
		bool stopped = false;
		N.AddListener<WheelResponse>("WheelFortuneReceived", r => answer = r);
		N.AddListener("EndOfWheelAnimation", () => stopped = true);
		wheel.SM_Spin();
		RunUntil(() => stopped);

		// The wheel turns clockwise from segment 8 at the pointer and stops at the middle of the first segment of the prize.
		float turned = (360f - wheel.wheel.transform.eulerAngles.z) % 360f;
		// There are ten segments of 36 degrees. A turn of 18 puts segment 8 at the pointer, 54
		// gives (8 + 1) % 10 = 9, and 90 gives (8 + 2) % 10 = 0.
		int segment = (8 + Mathf.RoundToInt((turned - 18f) / 36f)) % 10;
		Assert.Equal(Array.IndexOf(wheel.wheel.wheelConfig, answer.SpinResultIndex), segment);
		// The stop must lie within a degree of the segment's middle: for segment 8 at 18 degrees,
		// 10 * 36 + 18 - 18 + 180 = 540 wraps to 180, giving 0.
		Assert.True(Mathf.Abs(Mathf.Repeat((segment + 2) * 36f + 18f - turned + 180f, 360f) - 180f) < 1f);
		var prize = GameServer.WheelPrizes[answer.SpinResultIndex - 1];
		RunUntil(() => PlayerPrefsExt.GetEncryptedInt("userCoins") + PlayerPrefsExt.GetEncryptedInt("userGems") != coins + crystals);
		Assert.Equal(coins + prize.Coins, PlayerPrefsExt.GetEncryptedInt("userCoins"));
		Assert.Equal(crystals + prize.Crystals, PlayerPrefsExt.GetEncryptedInt("userGems"));

		// A second spin finds no spins left and shows a popup saying so.
		wheel.SM_Spin();
		RunUntil(() => PopupStack.popupsOpen && PopupStack.CurrentPopup.GetComponentInChildren<UILabel>().text == "no spins left");

		Assert.Equal("no spins left", PopupStack.CurrentPopup.GetComponentInChildren<UILabel>().text);
	}
}
