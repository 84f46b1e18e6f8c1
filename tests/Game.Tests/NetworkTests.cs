using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Linq;
using System.Text;
using System.Reflection;
using System.Threading.Tasks;
using GameServerStandIn;
using UnityEngine;
using Xunit;

public class NetworkTests : ServerTest
{
	public NetworkTests()
	{
		ScenePopups();
	}

	/// <summary>The player started again on this device: its prefs kept, its objects new and the controller neither connected nor signed in.</summary>
	void Restart()
	{
		RestartPlayer();
		ScenePopups();
	}

	/// <summary>The host's Main scene, loaded: PopupStack with the prefabs a request's blocker and message need.</summary>
	void ScenePopups()
	{
		GameHost.Start(DataPath);
		PlayerLoop.RunFrame();
	}

	static NetworkController Net { get { return NetworkController.Instance; } }

	/// <summary>Signs up through the game's sign-up and returns the new player's id.</summary>
	static int SignUp(string email)
	{
		Net.ConfirmLogin(email, "secret");
		Assert.True(RunUntil(() => NetworkController.IsAuthenticated));
		return NetworkController.playerUID;
	}

	/// <summary>The text of the message popup on top, null while none is shown.</summary>
	static string Message()
	{
		if (!PopupStack.popupsOpen || PopupStack.CurrentPopup.GetComponent<RequestBlocker>() != null) return null;
		return PopupStack.CurrentPopup.GetComponentInChildren<UILabel>().text;
	}

	/// <summary>Logs out through the game and waits until the server has answered it.</summary>
	static void LogOut()
	{
		Net.LogoutRequest();
		Assert.True(RunUntil(() => Net.GetComponents<Request>().Length == 0));
	}

	[Fact]
	public void SignUpThenLogInAgainByEmailGivesTheSameAccount()
	{
		int id = SignUp("ann@example.org");
		Assert.NotEqual(0, id);
		Assert.False(string.IsNullOrEmpty(NetworkController.Token));

		LogOut();
		Assert.Equal(0, NetworkController.playerUID);
		Net.Login("ann@example.org", "secret");

		Assert.True(RunUntil(() => NetworkController.IsAuthenticated));
		Assert.Equal(id, NetworkController.playerUID);
	}

	[Theory]
	[InlineData(true, "User_Email_Taked")]
	[InlineData(false, "wrong e-mail or password")]
	public void ATakenEmailOrAWrongPasswordIsRefusedWithItsMessage(bool signUp, string message)
	{
		SignUp("ann@example.org");
		LogOut();

		if (signUp) Net.ConfirmLogin("ann@example.org", "other");
		else Net.Login("ann@example.org", "wrong");

		Assert.True(RunUntil(() => Message() != null));
		Assert.Equal(message, Message());
		Assert.False(NetworkController.IsAuthenticated);
		Assert.Equal(0, NetworkController.playerUID);
	}

	[Fact]
	public void AStartConnectsAndLogsInWithTheStoredIdAndToken()
	{
		int id = SignUp("ann@example.org");
		Restart();
		Assert.False(NetworkController.IsAuthenticated);

		Net.Authenticate(string.Empty);

		Assert.True(RunUntil(() => NetworkController.IsAuthenticated));
		Assert.True(NetworkController.IsConnected);
		Assert.True(Net.IsAppUnblocked);
		Assert.Equal(id, NetworkController.playerUID);
	}

	[Fact]
	public void CoinsChangedOnThisDeviceAreUploadedAndComeBackAtTheNextLogin()
	{
		SignUp("ann@example.org");
		Net.Authenticate(string.Empty);
		Assert.True(RunUntil(() => NetworkController.IsConnected));
		PlayerPrefsExt.SetEncryptedInt("userCoins", 50);
		NetworkController.IsProfileDirty = true;

		Net.UpdateProfile();
		Assert.True(RunUntil(() => !NetworkController.IsProfileDirty));
		LogOut();
		Assert.Equal(0, PlayerPrefsExt.GetEncryptedInt("userCoins"));
		Net.Login("ann@example.org", "secret");

		Assert.True(RunUntil(() => NetworkController.IsAuthenticated));
		Assert.Equal(50, PlayerPrefsExt.GetEncryptedInt("userCoins"));
	}

	[Fact]
	public void TheLobbyListsAGameWaitingAndThenOnTheChallengersTurnOnceJoined()
	{
		SignUp("ann@example.org");
		var created = new List<GameReference>();
		EventSystem.AddEventListener<GameReference>("NET_GAME_CREATED", created.Add);
		Net.CreateGame(1, new List<Card>(), new GameReference(), null, OnlineGameMode.None, false, 0, 0);
		Assert.True(RunUntil(() => created.Count == 1));
		// The game is told made in a popup, which the player closes to see the lobby.
		PopupStack.Instance.ClosePopUp();
		Net.IM_Lobby("Lobby");
		Assert.True(RunUntil(() => Net.waitingGames.size == 1));
		Assert.Equal(created[0].Id, Net.waitingGames[0].Id);

		LogOut();
		SignUp("bob@example.org");
		Net.CreateGame(2, new List<Card>(), new GameReference(), null, OnlineGameMode.None, false, 0, 0);
		Assert.True(RunUntil(() => created.Count == 2));
		LogOut();
		Net.Login("ann@example.org", "secret");
		Assert.True(RunUntil(() => NetworkController.IsAuthenticated));
		PopupStack.Instance.ClosePopUp();
		Net.IM_Lobby("Lobby");

		// The lobby's rows read 1 as the player's turn (LobbyGame), which the controller lists with the waiting games.
		Assert.True(RunUntil(() => Net.waitingGames.size == 1 && Net.waitingGames[0].state == 1));
		Assert.Equal(created[0].Id, Net.waitingGames[0].Id);
		Assert.Equal(1, Net.TotalCountYourTurnGames);
	}

	[Fact]
	public void AFriendRequestIsAcceptedByTheOtherPlayer()
	{
		int bob = SignUp("bob@example.org");
		Net.SetName("Bob");
		Assert.True(RunUntil(() => NetworkController.IsComplete));
		LogOut();
		int ann = SignUp("ann@example.org");
		Net.SetName("Ann");
		Assert.True(RunUntil(() => NetworkController.IsComplete));
		bool sent = false;
		Net.AddFriend(bob, () => sent = true);
		Assert.True(RunUntil(() => sent));

		LogOut();
		Net.Login("bob@example.org", "secret");
		Assert.True(RunUntil(() => NetworkController.IsAuthenticated));
		Net.GetFriendsList("Friends");
		Assert.True(RunUntil(() => Net.currentFriendsRequsted.Count == 1));
		Assert.Equal(ann, Net.currentFriendsRequsted[0].id);
		Net.AcceptFriend(ann);

		Assert.True(RunUntil(() => Net.currentFriends.Count == 1));
		Assert.Equal("Ann", Net.currentFriends[0].nickname);
		Assert.Empty(Net.currentFriendsRequsted);
	}

	[Fact]
	public void AChatMessageSentByOnePlayerIsReadByAnother()
	{
		int bob = SignUp("bob@example.org");
		var sending = Net.CreateRequest();
		sending.AddParameter("text", "hello");
		sending.AddParameter("time", 0);
		IndexResponse sent = null;
		EventSystem.AddEventListener<IndexResponse>("NET_MESSAGE", r => sent = r);
		Net.IM_Send(sending);
		Assert.True(RunUntil(() => sent != null));
		Assert.Equal(200, sent.type);

		LogOut();
		SignUp("ann@example.org");
		IndexResponse read = null;
		EventSystem.AddEventListener<IndexResponse>("NET_INDEX", r => read = r);
		Net.IM_Index(Net.CreateRequest());

		Assert.True(RunUntil(() => read != null));
		var message = Assert.Single(read.messages);
		Assert.Equal("hello", message.text);
		Assert.Equal(bob, message.master_id);
	}

	[Fact]
	public void TheScoreboardRanksTheNamedPlayers()
	{
		SignUp("bob@example.org");
		Net.SetName("Bob");
		Assert.True(RunUntil(() => NetworkController.IsComplete));
		LogOut();
		SignUp("ann@example.org");
		Net.SetName("Ann");
		Assert.True(RunUntil(() => NetworkController.IsComplete));

		Net.IM_Scoreboard(Net.CreateRequest(), ScoreboardType.General);

		Assert.True(RunUntil(() => Net.currentScoreboard != null));
		Assert.Equal(new[] { "Ann", "Bob" }, Net.currentScoreboard.users.Select(u => u.UserName).OrderBy(n => n));
		Assert.Equal("Ann", Net.currentScoreboard.myScore.UserName);
		Assert.Equal(new[] { 1, 2 }, Net.currentScoreboard.users.Select(u => u.Place));
	}

	/// <summary>A server that answers every request with the same body, as a broken one would; its address goes to GAME_SERVER_URL.</summary>
	static HttpListener Answering(string body)
	{
		var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
		probe.Stop();
		var listener = new HttpListener();
		listener.Prefixes.Add(url);
		listener.Start();
		Task.Run(async () =>
		{
			while (listener.IsListening)
			{
				var context = await listener.GetContextAsync();
				byte[] bytes = Encoding.UTF8.GetBytes(body);
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
		});
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", url);
		return listener;
	}

	[Theory]
	[InlineData("", 500, (int)CommonResponse.ErrorCode.EMPTY_RESPONSE)]
	[InlineData("<b>PARSE</b>", 500, (int)CommonResponse.ErrorCode.PARSING_ERROR)]
	[InlineData("<html>", 0, 0)]
	public void AnEmptyOrUnparsableAnswerReachesTheCallerAsAnError(string body, int type, int error)
	{
		using (var broken = Answering(body.Replace("PARSE", StringTable.Get(1168640986))))
		{
			SocketConfigResponse answer = null;
			Net.GetSocketConfig(r => answer = r, null);

			Assert.True(RunUntil(() => answer != null));
			Assert.Equal(type, answer.type);
			Assert.Equal(error, answer.errorNumber);
		}
	}

	[Fact]
	public void AVersionTheServerNoLongerServesDisconnectsWithoutAnAnswer()
	{
		SignUp("ann@example.org");
		Net.Authenticate(string.Empty);
		Assert.True(RunUntil(() => NetworkController.IsConnected));
		server.RequiredVersion = "0.0.0";

		bool answered = false;
		Net.GetSocketConfig(r => answered = true, r => answered = true);

		Assert.True(RunUntil(() => !NetworkController.IsConnected));
		PlayerLoop.RunFrames(60);
		Assert.False(answered);
	}

	[Fact]
	public void AConnectionThatFailsBlocksTheAppAndIsRetriedUntilTheServerAnswers()
	{
		int port = server.Port;
		server.Stop();

		Net.Authenticate(string.Empty);
		Assert.True(RunUntil(() => !Net.IsAppUnblocked));
		Assert.False(NetworkController.IsConnected);

		var restarted = GameServer.Start(port);
		try
		{
			Assert.True(RunUntil(() => NetworkController.IsConnected));
		}
		finally
		{
			restarted.Stop();
		}
	}
}
