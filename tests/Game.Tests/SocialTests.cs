/*
 * Covers the friends screen and in-match chat: listing friends and requests, accepting a request,
 * searching by name, challenging and removing a friend, and exchanging messages. Each test signs
 * in, then uses OtherPlayer clients to change server state as other users, or the same account on
 * another device, would. It then waits with RunUntil for the screen to show the change. Names
 * reads each child row's nickname in order, so list assertions also check ordering.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SocialTests : ServerTest
{
	/// <summary>
	/// The signed-in player's userId in the form that server calls take as a parameter.
	/// </summary>
	static string MyId() { return PlayerPrefsExt.GetEncryptedInt("userId").ToString(); }

	static string[] Names(GameObject list)
	{
		return Enumerable.Range(0, list.transform.childCount).Select(i => list.transform.GetChild(i).GetComponent<ChallengeFriendPrefab>().nickName.text).ToArray();
	}

	ChallengeForm OpenFriends(GUIController gui)
	{
		var form = gui.viewChallenge.GetComponent<ChallengeForm>();
		// The lobby is shown first so the challenge form is opened from it.
		gui.SM_ShowLobby();
		gui.SM_ShowChallengeForm();
		return form;
	}

	[Fact]
	public void TheFriendsScreenListsFriendsAndRequestsAndARequestAcceptedFromTheListJoinsTheFriends()
	{
		var gui = SignIn("Sociable");
		new OtherPlayer(server, "Oldfriend").Call("friend/add", "t", MyId());
		// The first request is accepted from the player's own account on another device through
		// lobby/invite, so only the later request stays pending.
		new OtherPlayer(server, "player@example.org", "secret").Call("lobby/invite", "userName", "Oldfriend");
		new OtherPlayer(server, "Asker").Call("friend/add", "t", MyId());
		var form = OpenFriends(gui);
		RunUntil(() => form.gridRequestedFriends.transform.childCount > 0);

		Assert.Equal(new[] { "Asker" }, Names(form.gridRequestedFriends));
		Assert.Equal(new[] { "Oldfriend" }, Names(form.grid));
		Assert.True(form.labelRequestedFriend.activeSelf);

		// Opening a pending row shows the accept button. AddToFriend then moves the row into the
		// friends grid, which lists both friends in name order.
		form.gridRequestedFriends.transform.GetChild(0).GetComponent<ChallengeFriendPrefab>().SM_OnChallenge();
		Assert.True(form.friendDescription.buttonAcceptFriend.activeSelf);
		form.SendMessage("AddToFriend");
		RunUntil(() => form.grid.transform.childCount == 2);

		Assert.Equal(new[] { "Asker", "Oldfriend" }, Names(form.grid));
		Assert.Equal(0, form.gridRequestedFriends.transform.childCount);
		Assert.False(form.labelRequestedFriend.activeSelf);
	}

	[Fact]
	public void ASearchShowsThePlayerOfThatNameWhoCanBeAskedAndASearchForNobodySaysSo()
	{
		var gui = SignIn("Seeker");
		var found = new OtherPlayer(server, "Hidden");
		var form = OpenFriends(gui);
		PlayerLoop.RunFrame();
		// The lower-case search still finds the player whose nickname is capitalised.
		form.Username.value = "hidden";
		form.SM_OnSubmit();
		RunUntil(() => form.friendDescription.nickName.text == "Hidden");

		Assert.True(form.slidingPopup.slidePanel.activeSelf);
		Assert.True(form.friendDescription.buttonAddFriend.activeSelf);

		form.SendMessage("RequestPlayer");
		Assert.True(RunUntil(() => found.Call("friend").GetProperty("friends").GetArrayLength() > 0));
		// Asking leaves an entry on the found player's side whose friendStatus reads 2.
		Assert.Equal(2, found.Call("friend").GetProperty("friends")[0].GetProperty("friendStatus").GetInt32());

		form.Username.value = "Nobody";
		form.SM_OnSubmit();
		// A name nobody has ends in a popup that says so.
		RunUntil(() => PopupStack.popupsOpen && PopupStack.CurrentPopup.GetComponentInChildren<UILabel>().text == "no such user");
		Assert.Equal("no such user", PopupStack.CurrentPopup.GetComponentInChildren<UILabel>().text);
	}

	[Fact]
	public void ChallengingAFriendOpensTheSetupScreenAgainstThatFriend()
	{
		var gui = SignIn("Challenger");
		new OtherPlayer(server, "Rival").Call("friend/add", "t", MyId());
		var me = new OtherPlayer(server, "player@example.org", "secret");
		me.Call("lobby/invite", "userName", "Rival");
		// The free team, taken on another device.
		me.Call("shop/purchase", "sku", "team_1_pirates");
		ShopController.Instance.UpdateNow();
		RunUntil(() => gui.isAnyTeamBought());
		var form = OpenFriends(gui);
		RunUntil(() => form.grid.transform.childCount > 0);
		form.grid.transform.GetChild(0).GetComponent<ChallengeFriendPrefab>().SM_OnChallenge();
		form.SM_CreateGame();
		RunUntil(() => GlobalController.Instance.GetCurrentView() == "Setup");

		Assert.Equal("Setup", GlobalController.Instance.GetCurrentView());
		Assert.Equal("Rival", gui.challengedUser.nickname);
	}

	[Fact]
	public void AFriendRemovedAfterTheConfirmationLeavesTheList()
	{
		var gui = SignIn("Parting");
		var friend = new OtherPlayer(server, "Leaving");
		friend.Call("friend/add", "t", MyId());
		new OtherPlayer(server, "player@example.org", "secret").Call("lobby/invite", "userName", "Leaving");
		var form = OpenFriends(gui);
		RunUntil(() => form.grid.transform.childCount > 0);
		form.grid.transform.GetChild(0).GetComponent<ChallengeFriendPrefab>().SM_OnChallenge();
		Assert.True(form.friendDescription.buttonUnfriend.activeSelf);
		form.SM_Unfriend();
		Assert.True(PopupStack.popupsOpen);
		// DM_OnChoice1 confirms the removal, and afterwards the friend's own list is empty too.
		PopupStack.CurrentPopup.SendMessage("DM_OnChoice1");
		RunUntil(() => form.grid.transform.childCount == 0);

		Assert.Equal(0, form.grid.transform.childCount);
		Assert.Equal(0, friend.Call("friend").GetProperty("friends").GetArrayLength());
	}

	[Fact]
	public void InAMatchMessagesEachWayShowWithBothNicknamesAndTheOtherPlayersArriveOnThePushChannel()
	{
		var gui = SignIn("Talker");
		// The rival's messages arrive over the web socket, so the test first waits for it to be
		// authenticated.
		Assert.True(RunUntil(WebSocketController.IsWebSocketConnectionAuthenticated));
		// A game the rival offered (with the map its client posts), accepted on the player's other device, opened from the lobby.
		var rival = new OtherPlayer(server, "Listener");
		string map = MapHelper.GetMultiMapJson(TeamsConfig.Instance.getTeamById(2));
		string game = rival.Call("lobby/setup", "opponentId", MyId(), "team", "2", "gameType", "0", "map", map).GetProperty("playerTurn").ToString();
		new OtherPlayer(server, "player@example.org", "secret").Call("lobby/setup", "challengeId", game, "team", "1");
		var lobby = gui.viewLobby.GetComponent<LobbyForm>();
		gui.SM_ShowLobby();
		RunUntil(() => lobby.currentGames.size == 1);
		lobby.grid.transform.GetChild(0).GetComponent<LobbyGame>().SM_PlayGame();
		RunUntil(() => GameController.Instance != null && Object.FindObjectOfType<ChatMessageReader>() != null);
		var reader = Object.FindObjectOfType<ChatMessageReader>();
		var sender = Object.FindObjectOfType<ChatMessageSender>();
		var rows = reader.containerForMessage.transform;
		Object.FindObjectOfType<HUD>().chatButton.SendMessage("OnClick");
		// Each round sends one message, waits for the input to clear, then has the rival reply and
		// waits for exactly one more row.
		foreach (var (mine, theirs) in new[] { ("good luck", "thanks"), ("have fun", "you too") })
		{
			sender.input.value = mine;
			sender.OnSendEvent();
			RunUntil(() => sender.input.value == "");
			rival.Call("message/send", "challengeId", game, "text", theirs, "time", "0");
			int count = rows.childCount;
			RunUntil(() => rows.childCount == count + 1);
		}
		// One last send is made with the cleared input before the sending state is checked.
		sender.OnSendEvent();

		// Rows are sorted by object name, which gives the order the messages were sent in.
		var lines = Enumerable.Range(0, rows.childCount).Select(i => rows.GetChild(i).GetComponent<MessagePrefabsController>()).OrderBy(m => m.name).ToArray();
		Assert.Equal(new[] { "good luck", "thanks", "have fun", "you too" }, lines.Select(m => m.TextMessage));
		Assert.Equal(new[] { "Talker:", "Listener:", "Talker:", "Listener:" }, lines.Select(m => m.Nick));
		Assert.False(reader.IsInvoking("IM_PingServer"));
		Assert.False(ChatMessageSender.isSending);
		Assert.False(reader.noMessages.activeSelf);
	}
}
