using System;
using System.Diagnostics;
using GameServerStandIn;
using UnityEngine;
using Xunit;

public class ShopTests : ServerTest
{
	public ShopTests()
	{
		var popups = PlayerLoop.CreateSceneObject("PopupStack", typeof(PopupStack));
		popups.GetComponent<PopupStack>().blocker = PopupPrefab("Blocker");
		popups.GetComponent<PopupStack>().message = PopupPrefab("Message");
		popups.GetComponent<PopupStack>().shaderSimple.AddComponent<UIButtonMessage>();
		popups.SetActive(true);
	}


	const string Rod = "card_lightning_rod_pirates";

	static NetworkController Net { get { return NetworkController.Instance; } }

	/// <summary>Runs frames until every request in flight has been answered.</summary>
	static void RunUntilAnswered()
	{
		Assert.True(RunUntil(() => Net.GetComponent<Request>() == null));
	}

	/// <summary>
	/// Connects and signs a new player up through the game's own calls, uploads the coins the
	/// player earned to the profile, then opens the shop as the game does.
	/// </summary>
	ShopController OpenShop(int coins)
	{
		Net.Connect(string.Empty);
		Assert.True(RunUntil(() => NetworkController.IsConnected));
		Net.ConfirmLogin("shopper@example.org", "secret");
		Assert.True(RunUntil(() => NetworkController.IsAuthenticated));
		RunUntilAnswered();
		PlayerPrefsExt.SetEncryptedInt("userCoins", coins);
		Net.UpdateProfile();
		RunUntilAnswered();
		var shop = ShopController.Instance;
		RunUntilAnswered();
		return shop;
	}

	/// <summary>A shop item's buy button, set from the product as the store screens set it.</summary>
	static BuyButton BuyButtonFor(Product product)
	{
		var go = PlayerLoop.CreateSceneObject("BuyButton", typeof(BuyButton));
		var button = go.GetComponent<BuyButton>();
		button.labelPrice.gameObject.AddComponent<UITablePositioned>();
		go.SetActive(true);
		button.UpdateData(product, null);
		return button;
	}

	[Fact]
	public void TheShopLoadsTheServersCatalogue()
	{
		server.AddProduct(57, Rod, "card", 120, 0, 0);
		var shop = OpenShop(300);

		var product = shop.GetProduct(ShopController.ProductIDs.CardLightingRod);
		Assert.Equal(Rod, product.sku);
		Assert.Equal(120, product.coinCost);
		Assert.Contains(product, shop.cards);
		Assert.Equal(300, shop.currentInventory.coins);
	}

	[Fact]
	public void UntilTheServerAnswersTheShopHoldsTheBundledCatalogue()
	{
		var shop = ShopController.Instance;

		Assert.Equal(500, shop.currentInventory.coins);
		Assert.True(shop.IsProductInInventory("avatars_pack_1_pirates"));
		Assert.False(shop.IsProductInInventory("card_mine_pirates"));
		Assert.False(shop.IsProductInInventory("no_such_product"));
		Assert.True(shop.IsConsumable("coins_pack_1_pirates"));
		Assert.False(shop.IsConsumable("card_mine_pirates"));
		// An incremental card is blocked from being bought again as a whole.
		Assert.True(shop.IsCardBlocked("card_mine_pirates"));
		Assert.False(shop.IsCardBlocked("colors_pack_pirates"));
	}

	[Fact]
	public void TheServersCatalogueIsKeptForTheNextStart()
	{
		server.AddProduct(57, Rod, "card", 120, 0, 0);
		OpenShop(300);

		PlayerLoop.Reset();
		Application.persistentDataPath = DataPath;
		var shop = ShopController.Instance;

		Assert.Equal(120, shop.GetProduct(Rod).coinCost);
		Assert.Equal(300, shop.currentInventory.coins);
	}

	[Fact]
	public void ATeamBoughtWithCoinsIsOwnedTheCoinsGoDownAndItBecomesThePlayersTeam()
	{
		server.AddProduct(2, "team_2_pirates", "deck", 120, 0, 0, 1);
		var shop = OpenShop(300);

		BuyButtonFor(shop.GetProduct("team_2_pirates")).SendMessage("OnClick");
		RunUntilAnswered();

		Assert.True(shop.IsProductInInventory("team_2_pirates"));
		Assert.Equal(180, shop.currentInventory.coins);
		Assert.Equal(2, PlayerPrefsExt.GetInt(GeneralController.TEAM_KEY));
	}

	[Fact]
	public void APurchaseIsRefusedForWantOfCoins()
	{
		server.AddProduct(57, Rod, "card", 120, 0, 0);
		var shop = OpenShop(100);
		string message = null;
		Callback<string, int> heard = (text, code) => message = text;
		Messenger.AddListener(EventId.ShopMessage, heard);

		BuyButtonFor(shop.GetProduct(Rod)).SendMessage("OnClick");
		RunUntilAnswered();
		Messenger.RemoveListener(EventId.ShopMessage, heard);

		Assert.Equal("not enough coins", message);
		Assert.False(shop.IsProductInInventory(Rod));
		Assert.Equal(100, shop.currentInventory.coins);
	}

	[Fact]
	public void AStorePurchaseIsLeftUnpaidByTheBillingStandIn()
	{
		server.AddProduct(24, "coins_pack_1_pirates", "balance", 0, 0, 0.99);
		var shop = OpenShop(300);
		var button = BuyButtonFor(shop.GetProduct("coins_pack_1_pirates"));
		button.Mode = BuyButton.Methods.Google;
		Assert.True(button.VIP);

		button.SendMessage("OnClick");

		// No receipt reached the server, and after a fresh look at the catalogue nothing is owned.
		Assert.Null(Net.GetComponent<Request>());
		shop.UpdateNow();
		RunUntilAnswered();
		Assert.False(shop.IsProductInInventory("coins_pack_1_pirates"));
		Assert.Equal(300, shop.currentInventory.coins);
	}

	[Fact]
	public void StorePurchasesAreGrantedOnlyOnTheServersWord()
	{
		server.AddProduct(18, "crystals_pack_1_pirates", "balance", 0, 0, 1.99);
		var shop = OpenShop(300);
		var button = BuyButtonFor(shop.GetProduct("crystals_pack_1_pirates"));
		string message = null;
		Callback<string, int> heard = (text, code) => message = text;
		Messenger.AddListener(EventId.ShopMessage, heard);

		// Paid in the store (the test's own say-so), but the server does not accept the receipt.
		button.Mode = BuyButton.Methods.Google;
		GoogleIAB.paid = true;
		try
		{
			button.SendMessage("OnClick");
			RunUntilAnswered();
		}
		finally
		{
			GoogleIAB.paid = false;
		}
		Assert.False(string.IsNullOrEmpty(message));
		// Through Steam, the desktop build's store, the server opens no cart.
		button.Mode = BuyButton.Methods.Steam;
		button.SendMessage("OnClick");
		RunUntilAnswered();
		Messenger.RemoveListener(EventId.ShopMessage, heard);

		shop.UpdateNow();
		RunUntilAnswered();
		Assert.False(shop.IsProductInInventory("crystals_pack_1_pirates"));
	}

	[Fact]
	public void TwoOwnedCardsAreCraftedIntoTheServersCard()
	{
		server.AddProduct(70, "card_mine_pirates", "card", 100, 0, 0);
		server.AddProduct(81, "card_potion_pirates", "card", 100, 0, 0);
		var shop = OpenShop(300);
		var button = BuyButtonFor(shop.GetProduct("card_mine_pirates"));
		button.Qty = 2;
		button.SendMessage("OnClick");
		RunUntilAnswered();

		Net.CraftCards(new System.Collections.ArrayList { "card_mine_pirates", "card_mine_pirates" });
		RunUntilAnswered();

		Assert.Equal("card_potion_pirates", Assert.Single(shop.currentCards).sku);
	}

	[Fact]
	public void AStoreEntryShowsItsPriceUntilOwnedThenShowsItOwned()
	{
		server.AddProduct(14, TeamColorsConfig.Instance.sku, "colors", 200, 0, 0, 1);
		var shop = OpenShop(300);
		var grid = new GameObject("grid");
		var go = PlayerLoop.CreateSceneObject("StoreColorsPrefab", typeof(StoreColorsPrefab));
		go.transform.parent = grid.transform;
		var entry = go.GetComponent<StoreColorsPrefab>();
		entry.labelPrice.gameObject.AddComponent<UITablePositioned>();
		PlayerLoop.AddSceneComponent(entry.buttonBuy, typeof(BuyButton));
		go.SetActive(true);
		entry.config = TeamColorsConfig.Instance;

		entry.UpdatePanel();
		Assert.True(entry.labelPrice.labelCommon.gameObject.activeSelf);
		Assert.Equal("200", entry.labelPrice.labelCommon.text);
		Assert.False(entry.labelPrice.labelVIP.gameObject.activeSelf);
		Assert.True(entry.buttonBuy.activeInHierarchy);

		entry.buttonBuy.SendMessage("OnClick");
		RunUntilAnswered();
		entry.UpdatePanel();
		Assert.False(entry.labelPrice.labelCommon.gameObject.activeSelf);
		Assert.False(entry.buttonBuy.activeSelf);
	}
}
