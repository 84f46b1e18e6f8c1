// The menu scene's profile, leaderboards, ranks and daily quests: the parts of their layout the screens read that blanks don't give.
using UnityEngine;

public static partial class GameHost
{
	/// <summary>The ranks screen's columns: one for each of the first places on the board.</summary>
	public const int RankColumns = 10;

	/// <summary>
	/// The leaderboard's row; the ranks screen's scrolled panel and its columns (icon, name and amount
	/// labels, the player's avatar with its label); the profile's avatar and colour popups (with the colours'
	/// buttons), its trophies and daily quests lists each under a scroll view, the quest row and the owned card's row
	/// (the cards-usage screen's too); the daily quests popups; another player's profile popup.
	/// </summary>
	static void ProfileLayout(GUIController gui)
	{
		var leaderboards = gui.viewLeaderboards.GetComponent<LeaderboardsForm>();
		leaderboards.leaderboardPrefab = Resources.Load<GameObject>("ProfileLeaderboardNew");
		if (leaderboards.leaderboardPrefab.GetComponent<UIDragScrollView>() == null) leaderboards.leaderboardPrefab.AddComponent<UIDragScrollView>();

		var ranks = gui.viewRanks.GetComponent<RanksForm>();
		ranks.dragablePanel.gameObject.AddComponent<UIScrollView>();
		ranks.columns = new RankColumn[RankColumns];
		for (int i = 0; i < RankColumns; i++)
		{
			var column = PlayerLoop.CreateSceneObject("Rank" + (i + 1), typeof(RankColumn)).GetComponent<RankColumn>();
			column.transform.parent = ranks.dragablePanel.transform;
			column.rankID = i + 1;
			column.icon.AddComponent<UITexture>();
			column.labelName.AddComponent<UILabel>();
			column.labelAmount.AddComponent<UILabel>();
			column.avatar.AddComponent<UITexture>();
			new GameObject("name", typeof(UILabel)).transform.parent = column.avatar.transform;
			ranks.columns[i] = column;
			column.gameObject.SetActive(true);
		}

		var profile = gui.viewProfile.GetComponent<ProfileForm>();
		profile.changeAvatarPopup = Resources.Load<GameObject>("ChangeAvatarPopup");
		profile.changeColorPopup = Resources.Load<GameObject>("ChangeColorPopup");
		var avatars = profile.changeAvatarPopup.GetComponent<ChangeAvatarPopup>();
		if (profile.changeAvatarPopup.GetComponent<Popup>() == null)
		{
			profile.changeAvatarPopup.AddComponent<Popup>();
			profile.changeColorPopup.AddComponent<Popup>();
			ColourButtons(profile.changeColorPopup.GetComponent<ChangeColorPopup>());
			InScrollView(avatars.grid.gameObject);
			// An avatar's button: a toggle that, checked, sends SM_OnActivate to the button it is on.
			avatars.smallAvatar = Resources.Load<GameObject>("AvatarProfileButton");
			var toggle = avatars.smallAvatar.AddComponent<UIToggle>();
			EventDelegate.Add(toggle.onChange, () => UIToggle.current.SendMessage("SM_OnActivate"));
			avatars.smallAvatar.AddComponent<UIDragScrollView>();
			avatars.smallAvatar.AddComponent<UIButtonScale>();
			avatars.smallAvatar.AddComponent<UIButton>();
		}
		InScrollView(profile.trophiesList.gameObject);
		InScrollView(profile.dailyQuestsList.gameObject);
		profile.dailyQuestPrefab = Resources.Load<GameObject>("DailyQuestPrefab");
		// An owned card's row, on the profile and the cards-usage screen; its icon is drawn from AtlasKeeper's card atlas.
		if (Author("ProfileCard", out ProfileCard card))
		{
			card.nameLabel.gameObject.AddComponent<UILocalize>();
			card.gameObject.AddComponent<UIDragScrollView>();
			var keeper = Resources.Load<GameObject>("Prefabs/AtlasKeeper");
			keeper.GetComponent<AtlasKeeper>().atlases.Add(Atlas(keeper, "ExtraCards"));
		}
		profile.cardInfoPrefab = gui.viewCardsUsage.GetComponent<CardsUsageForm>().cardInfoPrefab = card.gameObject;

		gui.dailyQuestsPopup = Resources.Load<GameObject>("DailyQuestsPopup");
		if (gui.dailyQuestsPopup.GetComponent<Popup>() == null) gui.dailyQuestsPopup.AddComponent<Popup>();
		gui.dailyQuestsCompleatedPopup = Resources.Load<GameObject>("DailyQuestsCompletedPopup");
		// Another player's profile, opened from a lobby, friends or leaderboard row: its labels and avatar.
		if (Author(GameSettings.playerProfilePopup, out PlayerProfileInfo player)) player.gameObject.AddComponent<Popup>();
	}

	/// <summary>
	/// The colour popup's buttons: for the home and the away team a radio group holding the button of its main
	/// colour and one for each of its colours in TeamColorsConfig, in the config's order.
	/// </summary>
	static void ColourButtons(ChangeColorPopup popup)
	{
		Object.DestroyImmediate(popup.mainHostColorSprite.gameObject);
		var host = new GameObject("Host").transform;
		var guest = new GameObject("Guest").transform;
		host.parent = guest.parent = popup.transform;
		popup.mainHostColorSprite = ColourButton(host, "Main");
		popup.mainGuestColorSprite = ColourButton(guest, "Main");
		foreach (var colour in TeamColorsConfig.Instance.GetTeamColorsList(Team.TEAM_1)) popup.hostColorSprites.Add(ColourButton(host, "Colour" + colour.uid));
		foreach (var colour in TeamColorsConfig.Instance.GetTeamColorsList(Team.TEAM_2)) popup.guestColorSprites.Add(ColourButton(guest, "Colour" + colour.uid));
	}

	/// <summary>A colour's button: a toggle of its side's group that tells the TeamColorProfileButton it is on when it is checked or unchecked.</summary>
	static TeamColorProfileButton ColourButton(Transform side, string name)
	{
		var go = new GameObject(name, typeof(BoxCollider), typeof(UIToggle), typeof(TeamColorProfileButton));
		go.transform.parent = side;
		var toggle = go.GetComponent<UIToggle>();
		toggle.group = side.GetInstanceID();
		EventDelegate.Add(toggle.onChange, () => UIToggle.current.SendMessage("SM_OnActivate", UIToggle.current.value));
		PlayerLoop.FillBlanks(go.GetComponent<TeamColorProfileButton>());
		return go.GetComponent<TeamColorProfileButton>();
	}

	/// <summary>Puts a list under a scroll view of its own, in the list's place.</summary>
	static void InScrollView(GameObject list)
	{
		var view = new GameObject("Scroll View", typeof(UIScrollView));
		view.transform.parent = list.transform.parent;
		list.transform.parent = view.transform;
	}
}
