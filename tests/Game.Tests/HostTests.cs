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

		var signup = GUIController.Instance.viewSignup.GetComponent<LoginForm>();
		signup.Mode = LoginForm.Methods.Signup;
		signup.email = "host@example.org";
		signup.password = "secret";
		signup.SM_OnSubmit();
		RunUntil(() => NetworkController.IsAuthenticated);

		Assert.True(NetworkController.IsAuthenticated);
	}
}
