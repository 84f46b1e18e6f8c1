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

		Assert.True(RunUntil(() => form.username == "Bob2"));
		Assert.False(NetworkController.IsComplete);
		form.SM_OnSubmit();
		Assert.True(RunUntil(() => NetworkController.IsComplete));
		Assert.Equal("Bob2", NicknamesController.GetPlayerNickname());
	}
}
