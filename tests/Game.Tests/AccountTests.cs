/*
 * Drives the profile's nickname form and the account-merge popups through a signed-in session,
 * running frames until the server's replies arrive.
 */
using UnityEngine;
using Xunit;

public class AccountTests : ServerTest
{
	[Fact]
	public void ANicknameAnotherPlayerHoldsGetsTheServersSuggestionFilledIn()
	{
		var gui = SignIn("");
		new OtherPlayer(server, "Bob");
		gui.SM_ShowProfile();
		var form = gui.viewName.GetComponent<NameForm>();
		form.Username.value = "Bob";
		form.SM_OnSubmit();

		// The first submit of a taken name only fills in the server's suggestion, Bob2; the second
		// submit completes the request.
		Assert.True(RunUntil(() => form.username == "Bob2"));
		Assert.False(NetworkController.IsComplete);
		form.SM_OnSubmit();
		Assert.True(RunUntil(() => NetworkController.IsComplete));
		Assert.Equal("Bob2", NicknamesController.GetPlayerNickname());
	}

	[Fact]
	public void TheMergeScreensOpenTheirPopupsWhenTheirEventsCome()
	{
		// The server stand-in refuses the platform sign-in that raises these events; they come as NetworkController sends them.
		var gui = SignIn("");
		gui.SM_ShowProfile();
		gui.viewName.GetComponent<NameForm>().Username.value = "Joiner";
		// The popup shows the name typed in the form.
		EventSystem.DispatchEvent("onPlayerRegistrated", 1);
		Assert.Equal("Joiner", PopupStack.CurrentPopup.GetComponent<JoinAccounts>().userLoginLabel.text);

		gui.ShowMergeWithFacebookForm();
		PlayerLoop.RunFrames(2);
		EventSystem.DispatchEvent("User_Merge_Success");
		Assert.StartsWith("AccountMergedError", PopupStack.CurrentPopup.name);
	}
}
