/*
 * Exercises the shop: its rows and prices, buying teams, colours and boosters, refusal when coins
 * fall short, and the card screens that list what was bought. OpenShop is the common start. It
 * signs in, writes coins and crystals to prefs, pushes the profile, refreshes ShopController and
 * opens the shop view. After each network step it waits until no Request component remains on the
 * NetworkController. Buy waits the same way, so every assertion after it sees the server's answer.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The shop's jobs from the host's start, against the server stand-in's catalogue (made from the game's configs).</summary>
public class ShopTests : ServerTest
{
	/// <summary>
	/// Set by OpenShop, or by SignIn directly, in each test; the helpers below read it.
	/// </summary>
	GUIController gui;
	/// <summary>
	/// The shop view's StoreForm, set at the end of OpenShop.
	/// </summary>
	StoreForm store;

	static ShopController Shop { get { return ShopController.Instance; } }

	/// <summary>
	/// A signed-in player whose coins and crystals (earned by the game's rules, kept in the player's
	/// prefs) reach the server with the profile, then opens the shop.
	/// </summary>
	void OpenShop(int coins, int crystals = 0)
	{
		gui = SignIn("Shopper");
		PlayerPrefsExt.SetEncryptedInt("userCoins", coins);
		PlayerPrefsExt.SetEncryptedInt("userGems", crystals);
		NetworkController.Instance.UpdateProfile();
		Assert.True(RunUntil(() => NetworkController.Instance.GetComponent<Request>() == null));
		Shop.UpdateNow();
		// The wait ends only once the refreshed inventory carries the coins just pushed with the
		// profile.
		Assert.True(RunUntil(() => Shop.currentInventory.coins == coins));
		gui.SendMessage("SM_ShowShop");
		Assert.True(RunUntil(() => NetworkController.Instance.GetComponent<Request>() == null));
		store = gui.viewShop.GetComponent<StoreForm>();
	}

	static T Row<T>(UIGrid grid) where T : Component
	{
		// Includes inactive rows and takes the first, so a row is found even while its tab is
		// hidden.
		return grid.GetComponentsInChildren<T>(true).First();
	}

	/// <summary>The description popup a row's click opened, under the shop's TeamInfoForm.</summary>
	T Description<T>() where T : Component
	{
		// Takes the last active match, so the most recently opened popup wins when several exist.
		return gui.viewShop.GetComponentInChildren<TeamInfoForm>().GetComponentsInChildren<T>(false).Last();
	}

	static void Buy(BuyButton button)
	{
		button.SendMessage("OnClick");
		Assert.True(RunUntil(() => NetworkController.Instance.GetComponent<Request>() == null));
		// The wait for the answer no longer blocks the screen.
		Assert.Null(Object.FindObjectOfType<RequestBlocker>());
	}

	static string Message()
	{
		// Reads the first label of the top popup, where the shop's messages appear.
		return PopupStack.CurrentPopup.GetComponentInChildren<UILabel>().text;
	}

	[Fact]
	public void TheShopShowsRowsForTeamsBoostersAvatarsAndFeaturesAtTheCataloguesPrices()
	{
		OpenShop(1500);

		var team = store.gridTeams.GetComponentsInChildren<StoreTeamPrefab>(false).Single(r => r.team.sku == "team_2_pirates");
		Assert.Equal("1000", team.labelPrice.labelCommon.text);
		Assert.True(team.buttonBuy.activeSelf);
		Assert.Equal("300", Row<StoreBoosterPrefab>(store.gridBoosters).labelPrice.labelCommon.text);
		Assert.Contains(store.gridAvatars.GetComponentsInChildren<StoreAvatarsPrefab>(false), r => r.config.sku == "avatars_pack_2_pirates");
		var spyglass = store.gridFeatures.GetComponentsInChildren<StoreFeaturePrefab>(false).Single(r => r.config is SpyglassConfig);
		Assert.Equal("200", spyglass.labelPrice.labelCommon.text);
	}

	[Fact]
	public void ATeamBoughtWithCoinsAndColoursWithCrystalsAreOwnedAndPaidForAndTheTeamBecomesThePlayers()
	{
		OpenShop(1500, 100);

		store.gridTeams.GetComponentsInChildren<StoreTeamPrefab>(false).Single(r => r.team.sku == "team_2_pirates").SM_ButtonBuyClicked();
		var team = Description<TeamDescriptionPopup>();
		Buy(team.buttonBuy);
		// The team unlocked: its description shows it owned.
		Assert.True(RunUntil(() => team.labelOwned.gameObject.activeSelf && !team.buttonBuy.gameObject.activeSelf));
		store.SM_ShowTabFeatures();
		var colors = store.gridFeatures.GetComponentsInChildren<StoreFeaturePrefab>(false).Single(r => r.config is TeamColorsConfig);
		colors.SM_ButtonBuyClicked();
		Buy(Description<ColorsPackDescriptionPopup>().buttonBuy);

		Assert.True(Shop.IsProductInInventory("team_2_pirates"));
		Assert.True(Shop.IsProductInInventory("team_colors_pirates"));
		// 1500 coins minus the team's 1000 leaves 500, 100 crystals minus the colours' price
		// leaves 50 in accountBalance, and TEAM_KEY now holds team 2.
		Assert.Equal(500, Shop.currentInventory.coins);
		Assert.Equal(50, Shop.currentInventory.accountBalance);
		Assert.Equal(2, PlayerPrefsExt.GetInt(GeneralController.TEAM_KEY));
		// Owned, the row shows no price and no buy button.
		store.SM_ShowTabTeams();
		store.SM_ShowTabFeatures();
		Assert.True(colors.labelOwned.activeSelf);
		Assert.False(colors.buttonBuy.activeSelf);
	}

	[Fact]
	public void AnItemTooDearIsRefusedWithTheShopsMessage()
	{
		OpenShop(100);

		store.SM_ShowTabFeatures();
		store.gridFeatures.GetComponentsInChildren<StoreFeaturePrefab>(false).Single(r => r.config is SpyglassConfig).SM_ButtonBuyClicked();
		// 100 coins against the spyglass price of 200 is refused, so the coins and the inventory
		// stay as they were.
		Buy(Description<SpyglassDescriptionPopup>().buttonBuyAllGames);

		Assert.Equal(Localization.Localize("not enough coins"), Message());
		Assert.False(Shop.IsProductInInventory(SpyglassConfig.Instance.sku));
		Assert.Equal(100, Shop.currentInventory.coins);
	}

	[Fact]
	public void RestoringPurchasesFindsNone()
	{
		OpenShop(0);

		store.SM_RestorePurchases();

		Assert.Equal(Localization.Localize("Not_found_restorable_purchases"), Message());
	}

	[Fact]
	public void ABoughtBoosterOpensTheBoosterScreenAndGivesItsCards()
	{
		// 500 coins minus the booster's 300 leaves the 200 checked below, and the booster gives
		// one mine card and one potion card.
		OpenShop(500);

		store.SM_ShowTabCards();
		Row<StoreBoosterPrefab>(store.gridBoosters).SM_ButtonBuyClicked();
		Buy(Description<BoosterPackDescriptionPopup>().buttonBuy);

		Assert.Equal("BoosterPurchased", GlobalController.Instance.GetCurrentView());
		Assert.Equal("booster_gold_name", gui.viewBoosterPackPurchased.GetComponent<BoosterPurchased>().namePack.text);
		Assert.Equal(200, Shop.currentInventory.coins);
		Assert.True(Shop.IsProductInInventory("card_mine_pirates") && Shop.IsProductInInventory("card_potion_pirates"));
	}

	/// <summary>Buys the booster (one of each card) as often as asked.</summary>
	void BuyBoosters(int count)
	{
		// Each booster costs 300, so the coins given are exactly enough for count purchases; for
		// example, two boosters get 600.
		OpenShop(300 * count);
		store.SM_ShowTabCards();
		for (int i = 0; i < count; i++)
		{
			// A purchase switches to the booster screen, so the shop is reopened before each
			// further buy.
			gui.SendMessage("SM_ShowShop");
			Row<StoreBoosterPrefab>(store.gridBoosters).SM_ButtonBuyClicked();
			Buy(Description<BoosterPackDescriptionPopup>().buttonBuy);
		}
	}

	[Fact]
	public void TheExtraCardsAndPowerCardsScreensListTheOwnedCards()
	{
		BuyBoosters(1);

		gui.ShowExtraCardsForm();
		var extras = gui.viewExtraCards.GetComponent<ExtraCardsScreen>();
		Assert.True(RunUntil(() => extras.grid.GetComponentsInChildren<ExtraCardViewPrefab>(false).Length == 2));
		// Its shop button opens the shop on its cards tab.
		extras.SM_ShowShopBooster();
		Assert.Equal("Shop", GlobalController.Instance.GetCurrentView());
		// The shop opens on the tab named by GameSettings.ShopHalfTab, and its cards tab becomes
		// active after some frames.
		Assert.Equal(GameSettings.ShopHalfTab, UITab.current.name);
		Assert.True(RunUntil(() => store.tabCards.activeSelf));
		gui.SM_ShowPowerCardsForm();

		var power = gui.viewPowerCards.GetComponent<PowerCardsForm>();
		Assert.True(RunUntil(() => power.gridCards.GetComponentsInChildren<CardPrefab>(false).Length == 2));
	}

	[Fact]
	public void TheProfileAndTheCardsUsageScreenListTheOwnedCards()
	{
		BuyBoosters(1);

		gui.SM_ShowProfile();
		var profile = gui.viewProfile.GetComponent<ProfileForm>().cardsList;
		Assert.True(RunUntil(() => profile.GetComponentsInChildren<ProfileCard>(false).Length == 2));
		gui.SM_ShowCardsUsageForm();
		var usage = gui.viewCardsUsage.GetComponent<CardsUsageForm>().cardsList;
		Assert.True(RunUntil(() => usage.GetComponentsInChildren<ProfileCard>(false).Length == 2));
		// One booster gives one of each card, so every listed card shows an owned count of 1.
		Assert.All(usage.GetComponentsInChildren<ProfileCard>(false), card => Assert.Equal("1", card.owned.text));
	}

	[Fact]
	public void CardsBoughtOnTheOtherDeviceAreListedOnTheCardsUsageScreenOpenedFirst()
	{
		gui = SignIn("Collector");
		var device = new OtherPlayer(server, "player@example.org", "secret");
		// The other device adds 150 coins and buys a potion card on the server, so the client can
		// learn of it only when the screen loads from the server.
		device.Call("user/update", "coins", "150");
		device.Call("shop/purchase", "sku", "card_potion_pirates", "quantity", "1");

		gui.SM_ShowCardsUsageForm();
		var usage = gui.viewCardsUsage.GetComponent<CardsUsageForm>().cardsList;
		Assert.True(RunUntil(() => usage.GetComponentsInChildren<ProfileCard>(false).Length == 1));
	}

	[Fact]
	public void ADoubleTapOnAnExtraCardShowsItsInfoPopup()
	{
		BuyBoosters(1);
		gui.ShowExtraCardsForm();
		var extras = gui.viewExtraCards.GetComponent<ExtraCardsScreen>();
		Assert.True(RunUntil(() => extras.grid.GetComponentsInChildren<ExtraCardViewPrefab>(false).Length == 2));

		var card = extras.grid.GetComponentsInChildren<ExtraCardViewPrefab>(false)[0];
		// Two selections in a row make the double tap that opens the info popup.
		card.SM_CardSelected();
		card.SM_CardSelected();
		Assert.True(RunUntil(() => PopupStack.CurrentPopup != null && PopupStack.CurrentPopup.GetComponent<NewExtraCardDescriptionPopup>() != null));
		Assert.Equal(Localization.Localize(card.config.Name), PopupStack.CurrentPopup.GetComponent<NewExtraCardDescriptionPopup>().nameLabel.text);
	}

	[Fact]
	public void TwoOwnedCardsCraftedGiveTheServersCard()
	{
		BuyBoosters(2);
		gui.SM_ShowPowerCardsForm();
		// Two boosters give two kinds of card, each owned twice. The wait makes sure currentCards
		// is loaded before crafting.
		Assert.True(RunUntil(() => Shop.currentCards != null && Shop.currentCards.Length == 2));

		gui.SM_ShowCraftCardsForm();
		var craft = gui.viewCraftCards.GetComponent<CraftCardsForm>();
		var mine = craft.gridCards.GetComponentsInChildren<CraftCardPrefab>(false).Single(c => c.GetProduct().sku == "card_mine_pirates");
		mine.SM_CardClicked();
		Assert.True(RunUntil(() => craft.GetOccupiedSlotsCount() == 1));
		// The second is dragged off the tile to the left and dropped on the empty slot, as the UI camera sends it.
		UICamera.hoveredObject = mine.gameObject;
		UICamera.currentTouch = new UICamera.MouseOrTouch { pressed = mine.gameObject, dragged = mine.gameObject };
		mine.SendMessage("OnDrag", new Vector2(-1f, 0f));
		craft.GetEmptySlot().SendMessage("OnDrop", UICamera.currentTouch.dragged);
		Assert.Equal(2, craft.GetOccupiedSlotsCount());
		craft.SM_CraftCard();
		Assert.True(RunUntil(() => PopupStack.CurrentPopup != null && PopupStack.CurrentPopup.GetComponent<NewExtraCardDescriptionPopup>() != null));

		// Crafting used both mine cards, leaving only the potion card at 3: two from the boosters
		// plus one from the craft.
		var potion = Assert.Single(Shop.currentCards);
		Assert.Equal("card_potion_pirates", potion.sku);
		Assert.Equal(3, potion.Available);
		Assert.Equal(Localization.Localize("card_potion_name"), PopupStack.CurrentPopup.GetComponent<NewExtraCardDescriptionPopup>().nameLabel.text);
	}

	[Fact]
	public void TheServersCatalogueIsKeptForTheNextStart()
	{
		OpenShop(300);

		// Resetting the loop and restoring the data path acts as a new start; coins and catalogue
		// must then come from what was saved under DataPath.
		PlayerLoop.Reset();
		Application.persistentDataPath = DataPath;

		Assert.Equal(300, Shop.currentInventory.coins);
		Assert.Equal("booster_gold_pirates", Shop.GetProduct("booster_gold_pirates").sku);
	}
}
