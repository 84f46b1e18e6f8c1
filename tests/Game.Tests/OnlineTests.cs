using System;
using System.Linq;
using System.Text.Json;
using GameServerStandIn;
using UnityEngine;
using Xunit;

public class OnlineTests : ServerTest
{
	static string Screen() { return GlobalController.Instance.GetCurrentView(); }

	/// <summary>A player with a team: the free team taken on another device, seen by this one's shop.</summary>
	GUIController SignInWithTeam(string name)
	{
		var gui = SignIn(name);
		new OtherPlayer(server, "player@example.org", "secret").Call("shop/purchase", "sku", "team_1_pirates", "quantity", "1");
		ShopController.Instance.UpdateNow();
		RunUntil(() => gui.isAnyTeamBought());
		return gui;
	}

	/// <summary>Setup's choices as the player clicks them, then Next and the extra cards screen's start.</summary>
	static void SetUpAndStart(GUIController gui, bool ranked, bool quick)
	{
		var setup = gui.viewSetup.GetComponent<SetupForm>();
		(ranked ? setup.rankedToggle : setup.casualToggle).value = true;
		setup.SM_TypeGameChanged();
		(quick ? setup.quickToggle : setup.standardToggle).value = true;
		setup.SM_TypeDeckChanged();
		Console.WriteLine("deck " + typeof(SetupForm).GetField("deck", System.Reflection.BindingFlags.NonPublic|System.Reflection.BindingFlags.Instance).GetValue(setup) + " quick " + setup.quickToggle.value + " std " + setup.standardToggle.value + " acc " + (gui.accepted == null));
		setup.SM_NextGame();
		PlayerLoop.RunFrames(5);
		gui.viewExtraCards.GetComponent<ExtraCardsScreen>().SM_PlayGame();
	}

	[Fact]
	public void APlayerSetsUpARankedQuickGameAgainstARandomOpponentAndOneAgainstANamedFriend()
	{
		server.Log = Console.Out;
		var friend = new OtherPlayer(server, "Friend");
		var gui = SignInWithTeam("Setter");
		gui.SM_ShowLobby();
		gui.SM_ShowSetupForm();
		RunUntil(() => Screen() == "Setup");
		SetUpAndStart(gui, true, true);
		RunUntil(() => PopupStack.popupsOpen);

		var challenge = gui.viewChallenge.GetComponent<ChallengeForm>();
		gui.SM_ShowChallengeForm();
		challenge.Username.value = "Friend";
		challenge.SM_OnSubmit();
		RunUntil(() => gui.challengedUser != null);
		challenge.SM_CreateGame();
		RunUntil(() => Screen() == "Setup");
		SetUpAndStart(gui, true, true);

		var lobby = gui.viewLobby.GetComponent<LobbyForm>();
		gui.SM_ShowLobby();
		RunUntil(() => lobby.grid.transform.childCount == 2);
		var rows = Enumerable.Range(0, 2).Select(i => lobby.grid.transform.GetChild(i).GetComponent<LobbyGame>()).ToList();
		foreach (var row in rows) Console.WriteLine(row.labelName.text + " | " + row.labelUpdateAt.text + " | " + row.game.state + " " + row.game.IsRanked + " " + row.game.type);
		var games = friend.Call("lobby/index").GetProperty("games");
		Console.WriteLine(games.ToString());
	}
}
