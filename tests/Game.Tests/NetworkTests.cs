/*
 * Drives the game's NetworkController against the test server, or against a local HttpListener for
 * broken answers, by calling its public requests and waiting with RunUntil until a condition
 * holds. Each test starts from a loaded Main scene so request popups can appear. Helpers sign up,
 * log out, restart the player and read the message popup on top. Restart keeps prefs but makes new
 * objects, so tests that restart check what survives in prefs and what the next Authenticate
 * brings back. The cases are refused logins, stored-token login, coin upload and retention, error
 * codes for empty or unparsable answers, a version the server refuses, and retrying a failed
 * connection.
 */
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
		// The scene is loaded in the constructor so every test has the PopupStack prefabs before
		// its first request, since a request's blocker and its message popups need them.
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
		// The request blocker is itself a popup on the stack, so a blocker on top counts as no
		// message; without this check it would be taken for one.
		if (!PopupStack.popupsOpen || PopupStack.CurrentPopup.GetComponent<RequestBlocker>() != null) return null;
		return PopupStack.CurrentPopup.GetComponentInChildren<UILabel>().text;
	}

	/// <summary>Logs out through the game and waits until the server has answered it.</summary>
	static void LogOut()
	{
		Net.LogoutRequest();
		// Waits until no Request component is left on the controller, so the next step does not
		// start while the logout is still in flight.
		Assert.True(RunUntil(() => Net.GetComponents<Request>().Length == 0));
	}

	[Theory]
	[InlineData(true, "User_Email_Taked")]
	[InlineData(false, "wrong e-mail or password")]
	public void ATakenEmailOrAWrongPasswordIsRefusedWithItsMessage(bool signUp, string message)
	{
		SignUp("ann@example.org");
		LogOut();

		// Signing up again with a taken email and logging in with a wrong password are the two
		// refused paths. Both must leave the player unauthenticated with uid 0.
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

		// The login here relies on the id and token stored by the sign-up, which Restart kept in
		// prefs; the asserts check that the same id comes back.
		Net.Authenticate(string.Empty);

		Assert.True(RunUntil(() => NetworkController.IsAuthenticated));
		Assert.True(NetworkController.IsConnected);
		Assert.True(Net.IsAppUnblocked);
		Assert.Equal(id, NetworkController.playerUID);
	}

	/// <summary>A signed-up, connected player whose coins changed to 50 on this device, not yet uploaded.</summary>
	static void CoinsChangedOnThisDevice()
	{
		SignUp("ann@example.org");
		Net.Authenticate(string.Empty);
		Assert.True(RunUntil(() => NetworkController.IsConnected));
		PlayerPrefsExt.SetEncryptedInt("userCoins", 50);
		NetworkController.IsProfileDirty = true;
	}

	[Fact]
	public void CoinsChangedOnThisDeviceAreUploadedAndComeBackAtTheNextLogin()
	{
		CoinsChangedOnThisDevice();

		Net.UpdateProfile();
		Assert.True(RunUntil(() => !NetworkController.IsProfileDirty));
		LogOut();
		// Logging out clears the local coins, so the 50 after the next login can only come from
		// the server's copy.
		Assert.Equal(0, PlayerPrefsExt.GetEncryptedInt("userCoins"));
		Net.Login("ann@example.org", "secret");

		Assert.True(RunUntil(() => NetworkController.IsAuthenticated));
		Assert.Equal(50, PlayerPrefsExt.GetEncryptedInt("userCoins"));
	}

	[Fact]
	public void CoinsNotYetUploadedOutliveTheLoginOfTheNextStart()
	{
		CoinsChangedOnThisDevice();

		Restart();
		Net.Authenticate(string.Empty);
		Assert.True(RunUntil(() => NetworkController.IsAuthenticated));
		// The 30 frames leave time for anything after login that could replace the local coins;
		// the value must still be 50.
		PlayerLoop.RunFrames(30);
		Assert.Equal(50, PlayerPrefsExt.GetEncryptedInt("userCoins"));
	}

	/// <summary>A server that answers every request with the same body, as a broken one would; its address goes to GAME_SERVER_URL.</summary>
	static HttpListener Answering(string body)
	{
		// Port 0 lets the OS pick a free port; the probe is stopped at once so HttpListener can
		// bind that port.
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
		// The bold body gets a table string in place of PARSE. An empty body expects type 500 with
		// EMPTY_RESPONSE, the bold one 500 with PARSING_ERROR, and a bare html tag 0 and 0.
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
		// Once the server requires this version, the next request drops the connection, and
		// neither callback may run, even after 60 more frames.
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
		// Stopping the server before Authenticate makes the first connect fail, so the app must
		// block and stay unconnected.
		server.Stop();

		Net.Authenticate(string.Empty);
		Assert.True(RunUntil(() => !Net.IsAppUnblocked));
		Assert.False(NetworkController.IsConnected);

		// Restarting on the same port lets the controller's retry reach it at the same address;
		// the finally block stops it even if the assert fails.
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
