/*
 * Starts the host from the data path and waits for the connection. It then checks the main scene
 * and splash view, signs up through the signup form and waits for authentication.
 */
using System;
using GameServerStandIn;
using UnityEngine;
using Xunit;

public class HostTests : ServerTest
{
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
}
