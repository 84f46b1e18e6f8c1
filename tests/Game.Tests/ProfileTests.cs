/*
 * Checks the profile, leaderboards, ranks, avatar, team colour and daily quest screens against
 * server state built by OtherPlayer clients. RatedGame and Rivals set up results directly on the
 * server. Some of these use the signed-in player's other device, so each test signs in before
 * calling them. Refreshed then polls preferences until the client has caught up and the expected
 * value shows.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class ProfileTests : ServerTest
{
	/// <summary>
	/// The user id from the player's preferences, used as opponentId and as the friend target.
	/// </summary>
	static string Id(OtherPlayer player) { return player.Call("user/preferences").GetProperty("id").ToString(); }

	/// <summary>A rated game the winner's challenge opens and the loser gives up.</summary>
	static void RatedGame(OtherPlayer winner, OtherPlayer loser)
	{
		// The loser challenges: a challenger's client opens the game once it is accepted.
		string game = loser.Call("lobby/setup", "opponentId", Id(winner), "team", "1", "gameType", "0", "rated", "1").GetProperty("playerTurn").ToString();
		// The winner joins with team 2. The loser's quit then ends the game as the winner's win.
		winner.Call("lobby/setup", "challengeId", game, "team", "2");
		loser.Call("game/quit", "challengeId", game);
	}

	/// <summary>Ace beats Novice in a rated game, with the player (signed in first, 1000 Elo) between them; all three friends.</summary>
	void Rivals()
	{
		var ace = new OtherPlayer(server, "Ace");
		var novice = new OtherPlayer(server, "Novice");
		RatedGame(ace, novice);
		// The signed-in player's other device, so the friendships below belong to the player's own
		// account.
		var me = new OtherPlayer(server, "player@example.org", "secret");
		foreach (var rival in new[] { ace, novice })
		{
			// Each friendship is asked from both sides.
			me.Call("friend/add", "t", Id(rival));
			rival.Call("friend/add", "t", Id(me));
		}
	}

	/// <summary>
	/// Calls UpdatePreferences every frame and checks done only once that call returns false. The
	/// result is RunUntil's.
	/// </summary>
	static bool Refreshed(Func<bool> done) { return RunUntil(() => !NetworkController.Instance.UpdatePreferences() && done()); }

	[Fact]
	public void TheLeaderboardsListThePlayersInOrderOnEachTab()
	{
		var gui = SignIn("Middle");
		Rivals();
		var form = gui.viewLeaderboards.GetComponent<LeaderboardsForm>();
		Func<string[]> names = () => form.leaderboardGrid.GetComponentsInChildren<ProfileLeaderboardNew>(false).Select(row => row.username.text).ToArray();
		gui.SM_ShowLeaderboards();
		// The first entry does nothing, so the tab the leaderboards open on is checked as well as
		// the friends and weekly tabs.
		foreach (Action tab in new Action[] { () => { }, form.SM_ShowFriends, form.SM_ShowWeekly })
		{
			tab();
			RunUntil(() => names().Length == 3);
			// Ace's win lifts it above the player's 1000 and Novice's loss drops it below, giving
			// this order.
			Assert.Equal(new[] { "Ace", "Middle", "Novice" }, names());
		}
	}

	[Fact]
	public void TheRanksScreenShowsThePlayerAtItsPlace()
	{
		var gui = SignIn("Middle");
		Rivals();
		// Rank 2 places the player between Ace and Novice.
		Assert.True(Refreshed(() => PlayerPrefsExt.GetEncryptedInt("rank") == 2));
		gui.SM_ShowRanks();
		var columns = gui.viewRanks.GetComponent<RanksForm>().columns;

		Assert.True(RunUntil(() => columns[1].avatar.GetComponent<UIWidget>().alpha == 1f));
		Assert.Equal("Middle", columns[1].avatar.GetComponentInChildren<UILabel>().text);
		// The ranks the server answered, which may come after the columns' animation.
		Assert.True(RunUntil(() => RanksForm.lastUpdateRanks == 2));
		// Every column except rank 2 keeps its avatar hidden.
		Assert.All(columns.Where(c => c.rankID != 2), c => Assert.Equal(0f, c.avatar.GetComponent<UIWidget>().alpha));
	}

	[Fact]
	public void TheProfileShowsThePlayersNameStatsAndLevelFromTheServer()
	{
		var gui = SignIn("Portrait");
		// The player's other device wins against Sitter, giving the client's player one rated win.
		RatedGame(new OtherPlayer(server, "player@example.org", "secret"), new OtherPlayer(server, "Sitter"));
		Assert.True(Refreshed(() => PlayerPrefsExt.GetEncryptedInt("wins") == 1));
		var profile = gui.viewProfile.GetComponent<ProfileForm>();
		gui.SM_ShowProfile();
		PlayerLoop.RunFrames(10);

		Assert.Equal("Portrait", profile.nickName.text);
		// One win, no losses, and a rating of 1016 after the win.
		Assert.Equal(new[] { "1", "0", "1016" }, new[] { profile.gamesWon.text, profile.gamesLost.text, profile.skillRatingLabel.text });
		// Two points a win, a level every ten points.
		Assert.Equal(new[] { "1", "2/10" }, new[] { profile.XPLevelLabel.text, profile.XPScoresLabel.text });
		// 2 of 10 points fills the slider to 0.2, compared to three decimals.
		Assert.Equal(0.2f, profile.XPScoresSlider.value, 3);
	}

	[Fact]
	public void AnAvatarChosenInThePopupIsShownOnTheProfile()
	{
		var gui = SignIn("Portrait");
		var profile = gui.viewProfile.GetComponent<ProfileForm>();
		gui.SM_ShowProfile();
		// The avatar pack product must be loaded before the popup builds its buttons.
		Assert.True(RunUntil(() => ShopController.Instance.GetProduct("avatars_pack_1_pirates") != null));
		profile.SM_ShowChangeAvatarPopup();
		PlayerLoop.RunFrames(2);
		var popup = PopupStack.CurrentPopup.GetComponent<ChangeAvatarPopup>();
		var buttons = popup.grid.GetComponentsInChildren<UIToggle>(false);
		Assert.Equal(3, buttons.Length);
		// The second avatar can be picked and the third cannot.
		Assert.True(buttons[1].enabled);
		Assert.False(buttons[2].enabled);
		buttons[1].SendMessage("OnClick");
		popup.OnAcceptChangesEvent();
		PlayerLoop.RunFrames(2);
		profile.SM_ShowTabProfile();

		Assert.False(PopupStack.popupsOpen);
		Assert.Same(AvatarsConfig.Instance.GetAvatarByUID(2).BigIconTexture, profile.avatar.mainTexture);
	}

	/// <summary>The profile's colour popup, opened by a player who bought the team colours in the shop with 50 crystals earned by the game's rules (kept in its prefs, they reach the server with the profile).</summary>
	ChangeColorPopup OpenColourPopup(out ProfileForm profile)
	{
		var gui = SignIn("Painter");
		// Crystals are written to prefs and then sent to the server with the profile.
		PlayerPrefsExt.SetEncryptedInt("userGems", 50);
		NetworkController.Instance.UpdateProfile();
		profile = gui.viewProfile.GetComponent<ProfileForm>();
		gui.SM_ShowProfile();
		// Waits until NetworkController has no Request left and the colours product is known.
		Assert.True(RunUntil(() => NetworkController.Instance.GetComponent<Request>() == null && ShopController.Instance.GetProduct("team_colors_pirates") != null));
		profile.SM_ShowChangeColorPopup();
		PlayerLoop.RunFrames(10);
		// Without the colours, asking for the popup leads to the shop.
		Assert.Equal("Shop", GlobalController.Instance.GetCurrentView());
		var store = gui.viewShop.GetComponent<StoreForm>();
		store.SM_ShowTabFeatures();
		store.gridFeatures.GetComponentsInChildren<StoreFeaturePrefab>(false).Single(r => r.config is TeamColorsConfig).SM_ButtonBuyClicked();
		gui.viewShop.GetComponentInChildren<ColorsPackDescriptionPopup>().buttonBuy.SendMessage("OnClick");
		Assert.True(RunUntil(() => ShopController.Instance.IsProductInInventory("team_colors_pirates")));

		// After the purchase, the same request opens the colour popup.
		gui.SM_ShowProfile();
		profile.SM_ShowChangeColorPopup();
		PlayerLoop.RunFrames(2);
		return PopupStack.CurrentPopup.GetComponent<ChangeColorPopup>();
	}

	/// <summary>
	/// The host colour the pick at index 1 gives.
	/// </summary>
	static readonly Color32 HostGreen = new Color32(50, 170, 70, 255);

	[Fact]
	public void TeamColoursBoughtInTheShopArePickedOnTheProfile()
	{
		var popup = OpenColourPopup(out var profile);
		popup.hostColorSprites[1].SendMessage("OnClick");
		popup.OnAcceptChangesEvent();
		PlayerLoop.RunFrames(2);

		Assert.False(PopupStack.popupsOpen);
		Assert.Equal(HostGreen, (Color32)profile.hostColor.color);
		// The away team keeps its main colour.
		Assert.Equal(new Color32(200, 50, 40, 255), (Color32)profile.guestColor.color);
	}

	[Fact]
	public void AHiddenColourPopupNoLongerHearsThePicks()
	{
		var popup = OpenColourPopup(out _);
		popup.hostColorSprites[1].SendMessage("OnClick");
		// While the popup is hidden, an activation of its main host sprite must not replace the
		// earlier pick.
		popup.gameObject.SetActive(false);
		popup.mainHostColorSprite.SM_OnActivate(true);
		popup.gameObject.SetActive(true);
		popup.OnAcceptChangesEvent();

		Assert.Equal(HostGreen, (Color32)TeamHelper.GetTeamColor(Team.TEAM_1));
	}

	[Fact]
	public void TheDailyQuestsTabListsTheDaysQuestsAndAQuestDoneShowsTheCompletedPopup()
	{
		var gui = SignIn("Quester");
		var profile = gui.viewProfile.GetComponent<ProfileForm>();
		gui.SM_ShowProfile();
		PlayerLoop.RunFrames(10);
		profile.SM_ShowTabTrophies();
		Func<DailyQuestPrefab[]> rows = () => profile.dailyQuestsList.GetComponentsInChildren<DailyQuestPrefab>(false);

		// The day's two quests, neither completed yet.
		Assert.True(RunUntil(() => rows().Length == 2));
		Assert.True(profile.tabDailyQuests.activeSelf);
		Assert.Equal(new[] { "Player", "Winner" }, rows().Select(r => r.title.text));
		Assert.All(rows(), r => Assert.False(r.isCompleated.activeSelf));
		// Opened again, the time left to the next quests still counts down a second a second.
		profile.SM_ShowTabTrophies();
		// Waits for outstanding requests before reading the countdown.
		Assert.True(RunUntil(() => NetworkController.Instance.GetComponent<Request>() == null));
		var left = TimeSpan.Parse(profile.timerForDailyQuest.label.text);
		PlayerLoop.RunFrames(45);
		// 45 frames later the countdown label shows exactly one second less.
		Assert.Equal(left - TimeSpan.FromSeconds(1), TimeSpan.Parse(profile.timerForDailyQuest.label.text));

		RatedGame(new OtherPlayer(server, "player@example.org", "secret"), new OtherPlayer(server, "Loser"));
		// The rated win completes the Winner quest, which shows the completed popup.
		Assert.True(Refreshed(() => UnityEngine.Object.FindObjectOfType<DailyQuestsCompletedPopup>() != null));
		var popup = UnityEngine.Object.FindObjectOfType<DailyQuestsCompletedPopup>();
		Assert.True(RunUntil(() => popup.titleQuest.text == "Winner"));
	}

	[Fact]
	public void APlayerSigningInOnTheSplashIsShownTheDaysQuests()
	{
		// Creating the OtherPlayer registers the account that the splash login then signs into.
		new OtherPlayer(server, "Returner");
		var login = StartMenu().viewLogin.GetComponent<LoginForm>();
		login.Mode = LoginForm.Methods.Login;
		login.email = "Returner@example.org";
		login.password = "secret";
		login.SM_OnSubmit();

		Assert.True(RunUntil(() => PopupStack.popupsOpen && PopupStack.CurrentPopup.GetComponentInChildren<DailyQuestsPopup>() != null));
		Assert.Equal("Player", PopupStack.CurrentPopup.GetComponentInChildren<DailyQuestsPopup>().titleQuest.text);
	}
}
