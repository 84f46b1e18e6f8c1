/*
 * Keeps the player's shop catalogue, coin balance and extra-card list in one persistent
 * MonoBehaviour, syncs them with the server and caches them as JSON in PlayerPrefsExt. Awake loads
 * the bundled shopsettings XML into currentInventory, lets any cached JSON replace it, then calls
 * UpdateNow; a 200 reply flows through UpdateNowSuccessfully, GetProductsData and ShopInit, which
 * overwrite balance and products, save them and broadcast the balance. Purchases arrive as
 * Messenger events: buy sends VIP buttons to in-app billing or the cart endpoint and other buttons
 * to the purchase endpoint. Billing callbacks forward each purchase's JSON and signature to the
 * verify and consume endpoints, whose replies are handled by ShowConsumeShopResponse and
 * ShowBankReceipts. ShowBalance rebuilds currentProductIDs for billing inventory queries, and
 * _needShowMessages, set only by InventoryRefresh, decides whether a query result restores
 * purchases and shows popups.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Singleton reached through Instance; every server call below is a POST built by
/// NetworkController, with its reply delivered to a named callback.
/// </summary>
public class ShopController : MonoBehaviour {
	/// <summary>
	/// Endpoint paths are relative: each request concatenates them onto NetworkController.BASE_URL.
	/// </summary>
	public const string METHOD_SHOP = "shop/index";
	public const string METHOD_PING = "shop/ping";
	public const string METHOD_PURCHASE = "shop/purchase";
	public const string METHOD_CARDS = "shop/cards";
	public const string METHOD_STEAM_INIT = "shop/steam/init";
	public const string METHOD_STEAM_FINALIZE = "shop/steam/finalize";
	public const string METHOD_GOOGLE = "shop/google";
	public const string METHOD_GOOGLEVERIFY = "shop/googleverify";
	public const string METHOD_GOOGLEORDER = "shop/googleorder";
	public const string METHOD_GOOGLECONSUME = "shop/googleconsume";
    /// <summary>
    /// Holds the whole currentInventory as JSON, written by SaveBalance and read back by
    /// tryLoadFromCache; PREFS_KEY_CARDS holds the filtered extra cards.
    /// SetAllowFreePurchase(false) deletes both.
    /// </summary>
    private const string PREFS_KEY_SHOP = "shop.ddata";
    private const string PREFS_KEY_CARDS = "shop.cdata";
	/// <summary>
	/// Raw coin count, rewritten by every SaveBalance call next to the inventory JSON.
	/// </summary>
	private const string PREFS_KEY_BALANCE_COINS = "shop.balance.orig.coins";

	/// <summary>
	/// Set by Awake on whichever copy wakes, or by the lazy Instance getter.
	/// </summary>
	private static ShopController shopControllerInstance;
	/// <summary>
	/// Gates ShowBankPopup and is exposed read-only through AllowPurchaseCurrencyStandard.
	/// </summary>
	private static bool allowPurchaseCurrencyStandard;
	/// <summary>
	/// Set by the billing-supported and not-supported callbacks; while false, ShowBalance and
	/// InventoryRefresh send no inventory query.
	/// </summary>
	private static bool googleBillingSupported;

	/// <summary>
	/// Purchases reported by PurchaseSucceeded, kept so ShowConsumeShopResponse can look one up by
	/// productId when the product is VIP-restricted and is not consumed through billing.
	/// </summary>
	private System.Collections.Generic.List<GooglePurchase> _googlePurchases = new System.Collections.Generic.List<GooglePurchase>();

	public TextAsset xmlInit;
	/// <summary>
	/// Replaced by result.allowed on each cards response; 5 applies only until the first one
	/// arrives.
	/// </summary>
	public int allowedExtraCardsQuantity = 5;
	/// <summary>
	/// Filled first from the XML, then from the cache, then from each server reply through
	/// ShopInit.
	/// </summary>
	public ProductsData currentInventory;
	public CardProfile[]  currentCards;
	public List<Product> cards;
	public GameObject bankContentPrefab;

	//fields for tracking current purchases activity and normalizing statuses
	string[] currentProductIDs;
	/// <summary>
	/// currentPopup and _currentGift are set together by ShowPopupWithWaitingGiftCheckStatuses and
	/// _currentGift is cleared by whichever of IM_ClosePurchasePopup or ShowGiftReceipts runs
	/// first.
	/// </summary>
	GameObject currentPopup;
	BaseProductConfig _currentGift;
	GameObject popupPurchase;
	int popupPurchaseCounter;

	/// <summary>
	/// When no instance exists, instantiates the ShopController resource prefab; that copy's Awake
	/// then loads settings and sends the first UpdateNow request.
	/// </summary>
	public static ShopController Instance
	{
		get
		{
			if (shopControllerInstance == null)
			{
				GameObject go = (GameObject)Instantiate(ResourcesHelper.Load("ShopController", typeof(GameObject)) as GameObject);
				shopControllerInstance = go.GetComponent<ShopController>();
			}
			return shopControllerInstance;
		}
	}

	/// <summary>
	/// Only products whose sku ends with this suffix are sent to billing inventory queries in
	/// ShowBalance.
	/// </summary>
	public static string skuSuffix{
		get{ return "_pirates";}
	}

	/// <summary>
	/// Order matters: the singleton is set first, and init fills currentInventory before UpdateNow,
	/// because the reply is written into currentInventory by ShopInit and would fail on a null
	/// inventory.
	/// </summary>
	void Awake() {
		shopControllerInstance = this;
		// Renames the object to the class name, so the lazy getter's cloned prefab gets the same
		// name as a scene copy.
		gameObject.name = GetType().ToString();
		DontDestroyOnLoad(this);

		xmlInit = ResourcesHelper.Load("shopsettings") as TextAsset;
		init();
		UpdateNow();
	}

	/// <summary>
	/// Registers Messenger listeners and billing events, then creates a GoogleIABManager object and
	/// starts billing. The billing events are static, so every handler added here has a matching
	/// removal in OnDisable; without it the disabled controller would keep receiving callbacks.
	/// </summary>
	void OnEnable()
	{
		Messenger.AddListener<BuyButton>(EventId.ShowPurchasePopup, buy);
		Messenger.AddListener<bool>(EventId.AllowFreePurchase, SetAllowFreePurchase);
		Messenger.AddListener<bool>(EventId.ShowAllTeamsChanged, ShowAllTeamsChanged);
		Messenger.AddListener<BuyButton>(EventId.BuyInStoreOpen, ShowBankPopup);

        Messenger.AddListener<int, bool>(EventId.GameBalanceChanged, SaveBalance);
        Messenger.AddListener<ShopResponse>(EventId.ShopResponse, ShowGiftReceipts);

        GoogleIABManager.billingSupportedEvent += BillingSupported;
        GoogleIABManager.billingNotSupportedEvent += SelectorBillingNotSupported;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += PurchaseCompleteAwaitingVerification;
        GoogleIABManager.purchaseSucceededEvent += PurchaseSucceeded;
        GoogleIABManager.purchaseFailedEvent += PurchaseFailed;
        GoogleIABManager.consumePurchaseSucceededEvent += ConsumeSucceeded;
        GoogleIABManager.consumePurchaseFailedEvent += ConsumeFailed;
        GoogleIABManager.queryInventorySucceededEvent += QuerySucceeded;
        GoogleIABManager.queryInventoryFailedEvent += QueryFailed;
        new GameObject("GoogleIABManager").AddComponent<GoogleIABManager>();
        GoogleIAB.init("YOUR_GOOGLE_PLAY_PUBLIC_KEY");
    }

    /// <summary>
    /// Mirrors OnEnable and also unbinds the billing service, so billing works again only after the
    /// next OnEnable runs init.
    /// </summary>
    public void OnDisable()
	{
		Messenger.RemoveListener<BuyButton>(EventId.ShowPurchasePopup, buy);
		Messenger.RemoveListener<bool>(EventId.AllowFreePurchase, SetAllowFreePurchase);
		Messenger.RemoveListener<bool>(EventId.ShowAllTeamsChanged, ShowAllTeamsChanged);
		Messenger.RemoveListener<BuyButton>(EventId.BuyInStoreOpen, ShowBankPopup);

        Messenger.RemoveListener<int, bool>(EventId.GameBalanceChanged, SaveBalance);
        Messenger.RemoveListener<ShopResponse>(EventId.ShopResponse, ShowGiftReceipts);

        // Remove event handlers
        GoogleIABManager.billingSupportedEvent -= BillingSupported;
        GoogleIABManager.billingNotSupportedEvent -= SelectorBillingNotSupported;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= PurchaseCompleteAwaitingVerification;
        GoogleIABManager.purchaseSucceededEvent -= PurchaseSucceeded;
        GoogleIABManager.purchaseFailedEvent -= PurchaseFailed;
        GoogleIABManager.consumePurchaseSucceededEvent -= ConsumeSucceeded;
        GoogleIABManager.consumePurchaseFailedEvent -= ConsumeFailed;
        GoogleIABManager.queryInventorySucceededEvent -= QuerySucceeded;
        GoogleIABManager.queryInventoryFailedEvent -= QueryFailed;
        GoogleIAB.unbindService();
    }

    /// <summary>
    /// With false, both caches are deleted so the next tryLoadFromCache falls back to the XML; the
    /// in-memory inventory is left as it is. With true, a fresh catalogue is requested.
    /// </summary>
    private void SetAllowFreePurchase(bool allow)
    {
        if (!allow)
        {
            PlayerPrefsExt.DeleteKey(PREFS_KEY_SHOP);
            PlayerPrefsExt.DeleteKey(PREFS_KEY_CARDS);
            PlayerPrefsExt.Save();
        }
        else
        {
            UpdateNow();
        }
    }

    /// <summary>
    /// Only a change to true triggers a refresh; false is ignored.
    /// </summary>
    private void ShowAllTeamsChanged(bool show)
    {
        if (show)
        {
            UpdateNow();
        }
    }

    public static bool AllowPurchaseCurrencyStandard { get { return allowPurchaseCurrencyStandard; } }
    /// <summary>
    /// Fixed flags: free coins are always off and free crystals always on.
    /// </summary>
    public static bool AllowFreeCoins { get { return false; } }
    public static bool AllowFreeCrystals { get { return true;} }

    private void BillingSupported()
    {
        googleBillingSupported = true;
        DebugUtils.Log("BillingSupported");
    }
    private void SelectorBillingNotSupported(string error)
    {
        googleBillingSupported = false;
        DebugUtils.LogWarning("SelectorBillingNotSupported");
    }
    private void PurchaseCompleteAwaitingVerification(string purchaseData, string signature)
    {
        DebugUtils.Log("PurchaseCompleteAwaitingVerification " + purchaseData + ":" + signature);
    }
    private void ConsumeFailed(string error)
    {
        DebugUtils.Log("ConsumeFailed:" + error);
    }

    /// <summary>
    /// Keeps the purchase for ShowConsumeShopResponse, tracks it, and posts its originalJson and
    /// signature to the verify endpoint. The reply decides whether the product is consumed through
    /// billing or sent straight to ConsumeSucceeded.
    /// </summary>
    public void PurchaseSucceeded(GooglePurchase purchase)
    {
        _googlePurchases.Add(purchase);
        DebugUtils.Log("PurchaseSucceeded:" + purchase);
        KontagentEventTracker.Instance.Track("CoinsPurchase",
            Platform.GetOperatingSystem(), purchase.productId);

        Request request = NetworkController.Instance.CreateRequest();
        request.blockerMessage = "blocker_waiting_for_crystals";

        request.SetMethodPOST();
        request.AddParameter("verifydata", purchase.originalJson);
        request.AddParameter("signature", purchase.signature);

        NetworkController.Instance.SendRequest<ShopResponse>(request, NetworkController.BASE_URL + METHOD_GOOGLEVERIFY, ShowConsumeShopResponse);
    }
    /// <summary>
    /// Response code 7 offers a confirm popup whose refresh button runs InventoryRefresh; every
    /// other code is only logged and tracked as a failure.
    /// </summary>
    private void PurchaseFailed(string error, int i)
    {
        DebugUtils.Log("PurchaseFailed:" + error);
        if (i == 7)
        {
            PopupStack.Instance.ShowConfirmPopup("Purchase_is_restored", "btn_notification_cancel", "btn_notification_refresh", null,
                InventoryRefresh);
        }
        else
        {
            KontagentEventTracker.Instance.Track("CoinsPurchaseFailed",
                Platform.GetOperatingSystem());
        }
    }

    /// <summary>
    /// Runs after billing consumes a product, or directly from ShowConsumeShopResponse for
    /// VIP-restricted products. Posts the same JSON and signature to the consume endpoint;
    /// ShowBankReceipts applies the returned balance and products.
    /// </summary>
    private void ConsumeSucceeded(GooglePurchase purchase)
    {
        DebugUtils.Log("ConsumeSucceeded:" + purchase);

        Request request = NetworkController.Instance.CreateRequest();
        request.blockerMessage = "blocker_waiting_for_crystals";

        request.SetMethodPOST();
        request.AddParameter("verifydata", purchase.originalJson);
        request.AddParameter("signature", purchase.signature);

        NetworkController.Instance.SendRequest<ShopResponse>(request, NetworkController.BASE_URL + METHOD_GOOGLECONSUME, ShowBankReceipts);
    }
    /// <summary>
    /// The popup appears only when the query came from InventoryRefresh; the flag is cleared either
    /// way, so later automatic queries from ShowBalance fail silently.
    /// </summary>
    private void QueryFailed(string error)
    {
        if (_needShowMessages)
        {
            PopupStack.Instance.ShowMessage("Error_restore_purchases_failed");
        }
        _needShowMessages = false;
        DebugUtils.LogError("QueryFailed:" + error);
    }
    /// <summary>
    /// True from InventoryRefresh until the next query result or failure; marks that query as a
    /// user-started restore.
    /// </summary>
    bool _needShowMessages;
    /// <summary>
    /// For a user-started restore, each purchase in state Purchased is re-sent to the verify
    /// endpoint, one request per purchase. Example: two purchases with only one Purchased give
    /// restoredCnt 1, one request and no "not found" message. Every result, restore or not, then
    /// copies store prices into products and broadcasts BankInited.
    /// </summary>
    private void QuerySucceeded(System.Collections.Generic.List<GooglePurchase> purchases, System.Collections.Generic.List<GoogleSkuInfo> skus)
    {
		if(_needShowMessages) {

		int restoredCnt = 0;
		purchases.ForEach(p => {
				DebugUtils.Log("purchase " + p.purchaseState + " " + p.productId);
				if(p.purchaseState == PurchaseState.Purchased) {
				restoredCnt ++;
				KontagentEventTracker.Instance.Track("RestoreCoinsPurchase",
                Platform.GetOperatingSystem(), p.productId);

			Request request = NetworkController.Instance.CreateRequest();
			request.blockerMessage = Localization.Localize("blocker_waiting_for_crystals");

			request.SetMethodPOST();
			request.AddParameter("verifydata", p.originalJson);
			request.AddParameter("signature", p.signature);

			// Restored purchases go to ShowBankReceipts rather than ShowConsumeShopResponse, so
			// nothing here consumes them through billing.
			NetworkController.Instance.SendRequest<ShopResponse>(request, NetworkController.BASE_URL + METHOD_GOOGLEVERIFY, ShowBankReceipts);
				}
				
        	});
		if(restoredCnt == 0)
		            PopupStack.Instance.ShowMessage("Not_found_restorable_purchases");
		}
		_needShowMessages = false;
        // Copies each store-formatted price into the matching product's priceLabel.
        skus.ForEach(sku => { GoogleSkuInfo(sku); });

        Messenger.Broadcast(EventId.BankInited);
    }

	/// <summary>
	/// Uses the TextAsset that Awake loaded into xmlInit.
	/// </summary>
	public void init() {
		init(xmlInit);
	}

	/// <summary>
	/// A null asset leaves currentInventory unchanged; a valid one replaces it with the
	/// deserialized XML. Either way the cache is read next and, if present, replaces the whole
	/// inventory again.
	/// </summary>
	public void init(TextAsset ta) {
		if (ta != null) {
			System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(ProductsData));
			using (System.IO.TextReader reader = new System.IO.StringReader(ta.text))
			{
			    currentInventory = serializer.Deserialize(reader) as ProductsData;
			}
		}

		tryLoadFromCache ();
	}

	/// <summary>
	/// Replaces balance and product list with the server's, and rebuilds cards from products whose
	/// category string equals "card". The List constructor throws if result.products is null.
	/// </summary>
	void ShopInit(ShopResponse result) {
		currentInventory.accountBalance = result.balance;
		currentInventory.products = result.products;
		List<Product> allCards = new List<Product>(currentInventory.products);
		cards = allCards.FindAll(p => p.category == ProductType.card.ToString());

		// ShowBalance broadcasts GameBalanceChanged, which this class also handles with
		// SaveBalance, so one reply writes the cache twice.
		SaveBalance(result.coins, false);
		ShowBalance(result.coins, true);
	}

	/// <summary>
	/// Writes the whole inventory JSON and the coin count and flushes them every time; needsave
	/// does not change what is written.
	/// </summary>
	private void SaveBalance(int balance, bool needsave) {
		currentInventory.coins = balance;
		PlayerPrefsExt.SetString(PREFS_KEY_SHOP, MiniJSON.jsonEncode(currentInventory));
		PlayerPrefsExt.SetInt(PREFS_KEY_BALANCE_COINS, balance);
		PlayerPrefsExt.Save();
	}

	/// <summary>
	/// Keeps only cards with an ExtraCardsConfig entry. The allowed count is updated and broadcast
	/// on every reply, but the cache and CraftUpdateView change only when the filtered cards differ
	/// from currentCards.
	/// </summary>
	void ShopCards(ShopResponse result) {
		CardProfile[] allCards = Array.FindAll (result.cards, c => (ExtraCardsConfig.Instance.GetConfigBySKU(c.sku) != null));
		allowedExtraCardsQuantity = result.allowed;
		Messenger.Broadcast<int>(EventId.ExtraСardsQuantityPlayerAvailable, allowedExtraCardsQuantity);

		if (!GetIsNeedUpdateStateOfExtraCardsInCache (allCards))
			return;

		currentCards = allCards;
		PlayerPrefsExt.SetString(PREFS_KEY_CARDS, MiniJSON.jsonEncode(currentCards));
		PlayerPrefsExt.Save();

		Messenger.Broadcast(EventId.CraftUpdateView);
	}

	/// <summary>
	/// Same cache update as ShopCards, driven by a craft reply's shopCards, without touching the
	/// allowed count.
	/// </summary>
	public void OnCraft(CraftResponse result) {
		CardProfile[] allCards = Array.FindAll (result.shopCards, c => (ExtraCardsConfig.Instance.GetConfigBySKU(c.sku) != null));

		if (!GetIsNeedUpdateStateOfExtraCardsInCache (allCards))
			return;
		
		currentCards = allCards;
		PlayerPrefsExt.SetString(PREFS_KEY_CARDS, MiniJSON.jsonEncode(currentCards));
		PlayerPrefsExt.Save();
		
		Messenger.Broadcast(EventId.CraftUpdateView);
	}

	/// <summary>
	/// Because &amp;&amp; binds tighter than ||, the first test is true when both arrays exist with
	/// different lengths or only the fresh one exists. Equal lengths are compared index by index on
	/// sku, Available, Counter and ProductCategory, so order counts: cached [A,B] against fresh
	/// [B,A] returns true. A null fresh array returns false, so it never clears the cache.
	/// </summary>
	private bool GetIsNeedUpdateStateOfExtraCardsInCache(CardProfile[] freshExtraCards){

		if (freshExtraCards != null && currentCards != null && freshExtraCards.Length != currentCards.Length || currentCards == null && freshExtraCards != null)
			return true;

		int lengh;

		if (freshExtraCards != null && currentCards != null) {
			lengh = currentCards.Length;
			for (int i = 0; i < lengh; i++) {
				if (freshExtraCards [i].sku != currentCards [i].sku ||
				    freshExtraCards [i].Available != currentCards [i].Available ||
				    freshExtraCards [i].Counter != currentCards [i].Counter ||
				    freshExtraCards [i].ProductCategory != currentCards [i].ProductCategory) {
					return true;
				}
			}
			return false;
		} else {
			return false;
		}
	}

	/// <summary>
	/// Cached server data replaces the XML inventory when present. Cached cards are refiltered
	/// through ExtraCardsConfig, so cached SKUs without a config entry are dropped before
	/// CraftUpdateView is broadcast.
	/// </summary>
	void tryLoadFromCache() {
		var shop = PlayerPrefsExt.GetString(PREFS_KEY_SHOP);
		if (!string.IsNullOrEmpty(shop)) {
			currentInventory = shop.toObject<ProductsData>();
			// A cached inventory without products yields an empty card list instead of throwing.
			List<Product> allCards = (currentInventory.products == null) ? new List<Product>() : new List<Product>(currentInventory.products);
            cards = allCards.FindAll(p => p.category == ProductType.card.ToString());
		}
		
		// needsave false, though the GameBalanceChanged broadcast inside ShowBalance still reaches
		// SaveBalance.
		ShowBalance (currentInventory.coins, false);

		var cardsJson = PlayerPrefsExt.GetString(PREFS_KEY_CARDS);
		if (!string.IsNullOrEmpty(cardsJson)) {
			currentCards = MiniJsonExtensions.toArray<CardProfile>(MiniJsonExtensions.arrayListFromJson(cardsJson));
			currentCards = Array.FindAll(currentCards, 
			                             c => (ExtraCardsConfig.Instance.GetConfigBySKU(c.sku) != null));
		}

		Messenger.Broadcast(EventId.CraftUpdateView);
	}
	
	/// <summary>
	/// Broadcasts BankInited and the balance, then rebuilds currentProductIDs. Example: skus
	/// "coins1_pirates" and "card_x" give ["coins1_pirates"]. The query result reaches
	/// QuerySucceeded, which, unless a restore is pending, only refreshes prices.
	/// </summary>
	private void ShowBalance(int balance, bool needsave) {

		Messenger.Broadcast(EventId.BankInited);
		Messenger.Broadcast<int, bool>(EventId.GameBalanceChanged, balance, needsave);

        var products = Array.FindAll(currentInventory.products, p => p.sku.EndsWith(skuSuffix));
        currentProductIDs = Array.ConvertAll(products, p => p.sku);
        if (googleBillingSupported == true)
        {
            GoogleIAB.queryInventory(currentProductIDs);
        }
	}

	/// <summary>
	/// Linear search returning the first product with that id, or null when none matches.
	/// </summary>
	public Product GetProduct(ProductIDs pid) 
	{
		foreach (Product prod in currentInventory.products) 
		{
			if (prod.productID == pid) return prod;
		}
		return null;
	}
	
	/// <summary>
	/// Same search keyed on exact sku equality.
	/// </summary>
	public Product GetProduct(string pname)
	{
		foreach (Product prod in currentInventory.products) 
		{
			if (prod.sku == pname) return prod;
		}
		return null;
	}

    /// <summary>
    /// A product is in the inventory when the catalogue holds it and the player owns a unit of it.
    /// </summary>
    public bool IsProductInInventory(string sku)
    {
        Product prod = GetProduct(sku);
        return prod != null && prod.quantity > 0;
    }

    /// <summary>
    /// The consumable flag is stored as an int; only 1 counts as consumable.
    /// </summary>
    public bool IsConsumable(string sku)
    {
        Product prod = GetProduct(sku);
        return prod != null && prod.consumable == 1;
    }

    /// <summary>
    /// Returns null both when no cards are cached and when the sku is absent.
    /// </summary>
    public CardProfile FindCardBySKU(string pname)
    {
        if (currentCards == null) return null;
        foreach (CardProfile prod in currentCards)
        {
            if (prod.sku == pname) return prod;
        }
        return null;
    }

    /// <summary>
    /// Owned cards only: category "card" and quantity above 0.
    /// </summary>
    public List<Product> GetAllLocalCardsPurchaseData()
    {
        List<Product> allCards = new List<Product>(currentInventory.products);
        return allCards.FindAll(p => p.category == ProductType.card.ToString() && p.quantity > 0);
    }

	/// <summary>
	/// Members are matched against Product.category strings through ToString, so renaming one
	/// changes which products match.
	/// </summary>
	public enum ProductType
	{
		balance,
		pack,
		deck,
		card,
		avatars,
		colors,
		misc,
		booster
	}

	/// <summary>
	/// Values are not contiguous or in order; UnlockTeam casts TeamConfig ids to this type, and a
	/// cast of an id with no member still yields a value that GetProduct compares.
	/// </summary>
	public enum ProductIDs
	{
		None = 0,
		BalanceRefill100 = 1,
		TeamChaos = 2,
		CardTeleporter = 3,
		TeamOrder = 4,
		CardThunderbolt = 8,
		CardBarricade = 9,
		AvatarPack1 = 10,
		AvatarPack2 = 11,
		BalanceRefill200 = 12,
		BalanceRefill500 = 13,
		ColorPack = 14,
		BalanceVip1 = 15,
		BalanceVip2 = 16,
		BalanceVip5 = 17,
		BalanceCrystals1 = 18,
		BalanceCrystals2 = 19,
		BalanceCrystals3 = 20,
		BalanceCrystals4 = 21,
		BalanceCrystals5 = 22,
		BalanceCrystals6 = 23,
		BalanceCoins1 = 24,		
		BalanceCoins2 = 25,
		BalanceCoins3 = 26,
		BalanceCoins4 = 27,
		BalanceCoins5 = 28,
		BalanceCoins6 = 29,
        BalanceOneCoin = 97,
		BalanceOneCrystal = 98,
		CardResurrection = 32,		
        CardRegeneration = 38,
        MiscSpyglass = 37,        
		TeamPirates = 52,		
		CardLightingRod = 57,
		CardHealingStation = 75,
		CardMine = 70,
		CardProximityMine = 76,
		CardArtifactCrasher = 77,
		CardSpirit = 78,
		CardPowerShield = 79,
		CardSuperPowerShield = 80,
		CardPotion = 81,
		CardMagicalPotion = 82,
		CardPhysicalPotion = 83,
		CardBigMagicalPotion = 84,
		CardBigPhysicalPotion = 85,
		CardAttackBoostTile = 86,
		CardMagicDefenceBoostTile = 87,
		CardPhysicalDefenceBoostTile = 88,
		CardAdditionalDeployingTile = 89,
		CardAssaultBoostTile = 90,
		AvatarPack3 = 72,
		BoosterGold = 94,
    }

    /// <summary>
    /// Sends no parameters and sets no blocker message; the reply goes to UpdateNowSuccessfully.
    /// </summary>
    public void UpdateNow()
    {
        Request request = NetworkController.Instance.CreateRequest();
        request.SetMethodPOST();
		NetworkController.Instance.SendRequest<ShopResponse>(request, NetworkController.BASE_URL + METHOD_SHOP, UpdateNowSuccessfully);
    }

    /// <summary>
    /// Only 200 applies data; every other type is logged and broadcast as a connection error. The
    /// message GetProductsData writes on success is broadcast as ShopMessage with the reply's
    /// errorNumber.
    /// </summary>
    private void UpdateNowSuccessfully(ShopResponse result)
    {
        string errorMessage = string.Empty;
        switch (result.type)
        {
            case 200:
                GetProductsData(result, ref errorMessage);
                break;
            case 401:
            case 500:
            default:
                DebugUtils.LogError(result.exception);
                Messenger.Broadcast<string>(EventId.NetworkConnectionError, result.exception);
                break;
        }
        if (!string.IsNullOrEmpty(errorMessage))
        {
            Messenger.Broadcast<string, int>(EventId.ShopMessage, errorMessage, result.errorNumber);
        }
    }

    /// <summary>
    /// A 200 reply goes to ShopCards; every other type is logged and broadcast as a connection
    /// error.
    /// </summary>
    void GetCardsFromServerSuccessfully(ShopResponse result)
    {
        switch (result.type)
        {
            case 200:
                this.ShopCards(result);
                break;
            case 401:
            case 500:
            default:
                DebugUtils.LogError(result.exception);
                Messenger.Broadcast<string>(EventId.NetworkConnectionError, result.exception);
                break;
        }
    }

    public void GetCardsFromServer()
	{
        Request request = NetworkController.Instance.CreateRequest();
        request.SetMethodPOST();
		NetworkController.Instance.SendRequest<ShopResponse>(request, NetworkController.BASE_URL + METHOD_CARDS, GetCardsFromServerSuccessfully);
	}

    /// <summary>
    /// Sends deck and teamType as "level"; "blitz" is added only for Blitz games, so its absence
    /// marks any other mode.
    /// </summary>
    public void GetCardsFromServer(OnlineGameMode gameType, int teamType, int deck)
    {
        Request request = NetworkController.Instance.CreateRequest();
        request.SetMethodPOST();
        request.AddParameter("deck", deck);
        request.AddParameter("level", teamType);
        if(gameType == OnlineGameMode.Blitz)
        {
            request.AddParameter("blitz", 1);
        }        
        NetworkController.Instance.SendRequest<ShopResponse>(request, NetworkController.BASE_URL + METHOD_CARDS, GetCardsFromServerSuccessfully);
    }

    /// <summary>
    /// Posts the current account balance to the ping endpoint; SendPingSuccessfully uses the reply
    /// type to decide whether to refresh.
    /// </summary>
    public void ShowAllGames()
    {
        Request request = NetworkController.Instance.CreateRequest();
        request.blockerMessage = "blocker_waiting_for_crystals";
        request.SetMethodPOST();
        request.AddParameter("balance", currentInventory.accountBalance);
        NetworkController.Instance.SendRequest<ShopResponse>(request, NetworkController.BASE_URL + METHOD_PING, SendPingSuccessfully);
    }

    /// <summary>
    /// 200 starts both the catalogue and cards refreshes and broadcasts ShopUpdated; 304 only
    /// broadcasts ShopUpdated. The reply's popup is shown for every type, errors included.
    /// </summary>
    void SendPingSuccessfully(ShopResponse result)
    {
        switch (result.type)
        {
            case 200:
                UpdateNow();
                GetCardsFromServer();
                Messenger.Broadcast(EventId.ShopUpdated);
                break;
            case 304:
                Messenger.Broadcast(EventId.ShopUpdated);
                break;
            case 401:
            case 500:
            default:
                DebugUtils.LogError(result.exception);
                Messenger.Broadcast<string>(EventId.NetworkConnectionError, result.exception);
                break;
        }
        PopupStack.Instance.ShowPopup(result.popup);
    }

    /// <summary>
    /// Counts teams whose product of the same id is owned. Only with exactly one owned team and the
    /// default avatar still chosen is that team stored as the selected team, the profile marked
    /// dirty and TeamUnlocked broadcast. Example: owning only TeamChaos stores id 2. The Teams[0]
    /// start value is never stored, since storing needs a count of one.
    /// </summary>
    private void UnlockTeam()
    {
        int unlockedCount = 0;
        TeamConfig unlockedTeam = TeamsConfig.Instance.Teams[0];
        int teamsCount = TeamsConfig.Instance.GetCount();
        for (int i = 0; i < teamsCount; i++)
        {
            TeamConfig data = TeamsConfig.Instance.Teams[i];
            Product p = Instance.GetProduct((ProductIDs)data.id);
            if (p != null && p.quantity > 0)
            {
                unlockedCount++;
                unlockedTeam = data;
            }
        }
        if (unlockedCount == 1 && AvatarsConfig.Instance.GetCurrentAvatar().uid == AvatarsConfig.Instance.GetDefaultAvatarUID())
        {
            PlayerPrefsExt.SetInt(GeneralController.TEAM_KEY, unlockedTeam.id);
            PlayerPrefsExt.Save();
            NetworkController.IsProfileDirty = true;
            Messenger.Broadcast(EventId.TeamUnlocked);
        }
    }

    /// <summary>
    /// Unknown SKUs stop here with a warning. VIP buttons in AppStore, Facebook, Google or
    /// Kongregate mode all start a billing purchase, passing the username read as an int; Steam
    /// mode posts the cart, and any other mode does nothing. Non-VIP buttons go to the purchase
    /// endpoint.
    /// </summary>
    private void buy(BuyButton button)
	{
		Product product = GetProduct(button.SKU);
		if (product == null) {
			DebugUtils.LogWarning ("ERROR buy(): Product not found in current inventory");
			return;
		}

		if (button.VIP) {
			switch (button.Mode) {
				case BuyButton.Methods.AppStore:
				case BuyButton.Methods.Facebook:
                case BuyButton.Methods.Google:
                case BuyButton.Methods.Kongregate:
                    GoogleIAB.purchaseProduct(product.sku, PlayerPrefsExt.GetInt(Prefs.Username).ToString());

                    KontagentEventTracker.Instance.Track("VipPurchase",
                        Platform.GetOperatingSystem(), product.sku);
                    break;
                case BuyButton.Methods.Steam:
                    this.UpdateCartOnServer(product);
                    break;
			}
		} else {
            ShowPurchasePopup(button);
        }
	}

    private void UpdateCartOnServer(Product prod)
    {
        Request request = NetworkController.Instance.CreateRequest();
        request.blockerMessage = "blocker_waiting_for_crystals";

        request.SetMethodPOST();
        request.AddParameter("sku", prod.sku);
        NetworkController.Instance.SendRequest<ShopResponse>(request, NetworkController.BASE_URL + METHOD_STEAM_INIT, UpdateCartOnServerSuccessfully);
    }

    /// <summary>
    /// The popup is shown for every reply, but only type 500 also raises ShopMessage.
    /// </summary>
    private void UpdateCartOnServerSuccessfully(ShopResponse result)
    {
        PopupStack.Instance.ShowPopup(result.popup);
        if (result.type == 500)
        {
            Messenger.Broadcast<string, int>(EventId.ShopMessage, result.exception, result.errorNumber);
        }
    }

    /// <summary>
    /// The uint id is cast to int; in the default unchecked context ids above int.MaxValue wrap
    /// negative, for example 3000000000 becomes -1294967296.
    /// </summary>
    public void UpdateCartOnServerAndroidStore(uint productID, string productName)
    {
        Request request = NetworkController.Instance.CreateRequest();
        request.blockerMessage = "blocker_waiting_for_crystals";

        request.SetMethodPOST();
        request.AddParameter("productId", (int)productID);
        request.AddParameter("productName", productName);

        NetworkController.Instance.SendRequest<ShopResponse>(request, NetworkController.BASE_URL + METHOD_STEAM_FINALIZE, ShowBankReceipts);
    }

	/// <summary>
	/// A new GUID string per request, so no two purchase requests share a check value.
	/// </summary>
	private string GenerateCheck()
	{
		return System.Guid.NewGuid().ToString();
	}

	/// <summary>
	/// Amount is Price times Qty, or 0 for VIP; buy only sends non-VIP buttons here, so for example
	/// Price 50 and Qty 3 post 150. Offline players are sent as "local_&lt;currentID&gt;_user".
	/// </summary>
	private void ShowPurchasePopup(BuyButton button)
	{
		Request request = NetworkController.Instance.CreateRequest();
		request.blockerMessage = "blocker_waiting_for_crystals";
		request.SetMethodPOST();
		request.AddParameter("check", GenerateCheck());
		request.AddParameter("mode", (int) button.Mode);
		request.AddParameter("amount", (button.VIP ? 0 : button.Price) * button.Qty);
		request.AddParameter("quantity", button.Qty);
		request.AddParameter("sku", button.SKU);
		if (!GameController.IsInOnlineMode()) {
			request.AddParameter("user", "local_" + NetworkController.Instance.currentID.ToString() + "_user");
		} else {
			request.AddParameter("user", Prefs.Local_User_Id);
		}
		NetworkController.Instance.SendRequest<ShopResponse>(request, NetworkController.BASE_URL + METHOD_PURCHASE, ShowBankReceipts);
	}

	/// <summary>
	/// 200 broadcasts the raw text key joined to purchaseType and balance, e.g.
	/// "purchase_successful_textcoins 120", applies products and checks team unlock. 206 only
	/// applies products. 409 reapplies the reply through ShopInit without ShopUpdated. Others keep
	/// the exception as the message. On 200 and 206 the message is the success text from
	/// GetProductsData.
	/// </summary>
	private void ShowBankReceipts(ShopResponse result) {
		string errorMessage = string.Empty;

		switch (result.type)
		{
			case 200:
				Messenger.Broadcast<string>(EventId.CurrencyBalancePurchaseOccurred, "purchase_successful_text" + result.purchaseType + " " +  result.balance.ToString());
				if (result.adjustAmount != 0 && !string.IsNullOrEmpty(result.purchaseType))
				{
					Messenger.Broadcast<float, string>(EventId.BalanceVIPTrafficUpdate, result.adjustAmount, result.purchaseType);
				}        
				if (!GameController.IsInOnlineMode() && result.stamina != null)
				{
					NetworkController.Instance.currentGame.stamina = result.stamina;
				}
                GetProductsData(result, ref errorMessage);
                // Runs after GetProductsData because it reads owned quantities from the refreshed
                // inventory.
                UnlockTeam();
				break;
            case 206:
                GetProductsData(result, ref errorMessage);
			    break;
			case 409: // purchase procedure canceled
				errorMessage = "purchase_canceled_text";
				ShopInit(result);
				break;
            case 401:
            case 500:
            default:
			    if (result.gmdd > 0) {
				    DebugUtils.LogError("NULLed_GMDD_error_text");
			    }
			    DebugUtils.LogError(result.exception);
			    errorMessage = result.exception;
			    break;
		}

		PopupStack.Instance.ShowPopup(result.popup);
		if (!string.IsNullOrEmpty(errorMessage))
		{
			Messenger.Broadcast<string, int>(EventId.ShopMessage, errorMessage, result.errorNumber);
		}        
	} 

	/// <summary>
	/// Logs the incoming string and requests a fresh catalogue.
	/// </summary>
	public void SM_fbPurchaseComplete(string s) {
		DebugUtils.Log(s);
		UpdateNow();
	}

    /// <summary>
    /// Tags the connection popup as a Purchase popup so ClosePopUp(Purchase) can find it, and
    /// schedules IM_ClosePurchasePopup 10 seconds later. If ShowGiftReceipts runs first it clears
    /// the gift, and the scheduled call then only closes popups without a message.
    /// </summary>
    public void ShowPopupWithWaitingGiftCheckStatuses(BaseProductConfig gift)
    {
        PopupStack.Instance.ShowConnectionPopup("blocker_waiting_for_crystals");
        currentPopup = PopupStack.CurrentPopup;
        NGUITools.AddMissingComponent<PopupIdentifier>(currentPopup).popupType = PopupIdentifier.PopupType.Purchase;

        Invoke("IM_ClosePurchasePopup", 10f);
        _currentGift = gift;
    }

    /// <summary>
    /// On timeout, closes the Purchase popup and, if a named gift is still pending, broadcasts its
    /// success message with errorNumber 0.
    /// </summary>
    public void IM_ClosePurchasePopup()
    {
        PopupStack.Instance.ClosePopUp(PopupIdentifier.PopupType.Purchase);
        if (_currentGift != null && !string.IsNullOrEmpty(_currentGift.name))
        {
            // The localized template must hold a {0} slot for the localized gift name.
            string message = string.Format(Localization.Localize("purchase_successful_text"), Localization.Localize(_currentGift.name));
            if (!string.IsNullOrEmpty(message))
            {
                Messenger.Broadcast<string, int>(EventId.ShopMessage, message, 0);
            }
        }        
        _currentGift = null;
    }

    /// <summary>
    /// Handles ShopResponse events. On 200 with a product name, shows a success message or opens a
    /// booster, then refreshes the catalogue; on 200 without a name it returns with no refresh; any
    /// other type is logged and the catalogue refreshed.
    /// </summary>
    public void ShowGiftReceipts(ShopResponse result)
    {
        PopupStack.Instance.ClosePopUp(PopupIdentifier.PopupType.Purchase);
        _currentGift = null;
        if (result.type == 200)
        {
            if (!string.IsNullOrEmpty(result.shopPrdName))
            {
                string config = BaseProductConfig.GetConfigByName(result.shopPrdName);
                // A non-empty config with no activations gives a message; a non-empty activations
                // array opens the booster; an empty activations array does neither.
                if (!string.IsNullOrEmpty(config) && result.productsForActivation == null)
                {
                    string message = string.Format(Localization.Localize("purchase_successful_text"), Localization.Localize(config));
                    if (!string.IsNullOrEmpty(message))
                    {
                        Messenger.Broadcast<string, int>(EventId.ShopMessage, message, result.errorNumber);
                    }
                }
                else if (result.productsForActivation != null && result.productsForActivation.Length > 0)
                {
                    BoosterPackConfig booster = BoosterPacksConfig.Instance.FindPack(result.shopPrdName);
                    booster.activations = result.productsForActivation;
                    Messenger.Broadcast<BoosterPackConfig>(EventId.CardBoosterOpened, booster);
                }
            }
            if (string.IsNullOrEmpty(result.shopPrdName))
            {
                return;
            }
        }
        else
        {
            DebugUtils.LogError(result.exception);
        }
        UpdateNow();
    }

    /// <summary>
    /// Logs the incoming string and requests a fresh catalogue.
    /// </summary>
    public void SM_kgPurchaseComplete(string s)
    {
		DebugUtils.Log(s);
		UpdateNow();
	}


	/// <summary>
	/// Applies the reply, broadcasts ShopUpdated, then either writes the localized success text
	/// into errorMessage for the caller to broadcast, or hands the activations to the named booster
	/// pack.
	/// </summary>
	public void GetProductsData(ShopResponse result, ref string errorMessage)
	{        
		if (result.gmdd > 0) {
			DebugUtils.Log("NULLed_GMDD_error_text");
		}

		ShopInit(result);
		// The description popups and GUIController hear of each catalogue and inventory change.
		Messenger.Broadcast(EventId.ShopUpdated);
		
		if (!string.IsNullOrEmpty(result.shopPrdName))
		{
			string config = BaseProductConfig.GetConfigByName(result.shopPrdName);
			if (!string.IsNullOrEmpty(config) && result.productsForActivation == null)
			{
				errorMessage = string.Format(Localization.Localize("purchase_successful_text"), Localization.Localize(config));
			}
			else if (result.productsForActivation != null && result.productsForActivation.Length > 0)
			{
				BoosterPackConfig booster = BoosterPacksConfig.Instance.FindPack(result.shopPrdName);
				booster.activations = result.productsForActivation;
				Messenger.Broadcast<BoosterPackConfig>(EventId.CardBoosterOpened, booster);
			}
		}
	}

    /// <summary>
    /// Acts on 200 and 206 only when gmdd is above 0. A product without the VIP restriction is
    /// consumed through billing, whose success event calls ConsumeSucceeded; a restricted one skips
    /// billing consumption, and its stored purchase goes straight to ConsumeSucceeded and is
    /// removed from the list. With gmdd 0 a success only shows the popup.
    /// </summary>
    private void ShowConsumeShopResponse(ShopResponse result)
    {
        string errorMessage = string.Empty;
        switch (result.type)
        {
            case 200:
            case 206:
                if (result.gmdd > 0)
                {
                    DebugUtils.Log("GMDD CONSUME SHOP RESPONSE");
                    bool needToBeConcumed = !GetProduct(result.shopPrdName).isVipPlayerRestricted;
                    if (needToBeConcumed)
                    {
                        GoogleIAB.consumeProduct(result.shopPrdName);
                    }
                    else
                    {
                        var purchase = _googlePurchases.Find((p) => p.productId == result.shopPrdName);
                        if (purchase != null)
                        {
                            ConsumeSucceeded(purchase);
                            _googlePurchases.Remove(purchase);
                        }
                    }
                }
                break;
            case 401:
            case 409:
            case 500:
            default:
                if (result.gmdd > 0)
                {
                    DebugUtils.Log("GMDD CONSUME SHOP RESPONSE ERROR");
                }
                DebugUtils.LogError(result.exception);
                errorMessage = result.exception;
                break;
        }
        PopupStack.Instance.ShowPopup(result.popup);
        if (!string.IsNullOrEmpty(errorMessage))
        {
            Messenger.Broadcast<string, int>(EventId.ShopMessage, errorMessage, result.errorNumber);
        }
    }

    /// <summary>
    /// True for incremental cards or cards with quantity above 0; unknown SKUs return false.
    /// </summary>
    public bool IsCardBlocked(string skuName)
    {
        Product card = GetProduct(skuName);

        if (card == null)
            return false;

        return (card.incremental == 1 || card.quantity > 0) ? true : false;
    }

    /// <summary>
    /// False only when quantity is 0 and unlimited is 1. Example: quantity 2 with unlimited 1
    /// returns true, quantity 0 with unlimited 1 returns false; unknown SKUs return false.
    /// </summary>
    public bool IsCardLimited(string skuName)
    {
        Product card = GetProduct(skuName);

        if (card == null)
            return false;

        return (card.quantity != 0 || card.unlimited != 1) ? true : false;
    }

    /// <summary>
    /// Returns the product's iqty, or 0 for an unknown sku.
    /// </summary>
    public int GetLeftQtyCanBeActivated(string skuName)
    {
        Product card = GetProduct(skuName);

        if (card == null)
            return 0;
        return card.iqty;
    }

    /// <summary>
    /// Returns the owned quantity, or 0 for an unknown sku.
    /// </summary>
    public int GetAmountForShowingInProducts(string skuName)
    {
        Product card = GetProduct(skuName);

        if (card == null)
            return 0;
        return card.quantity;
    }

    /// <summary>
    /// The button is not read; the bank prefab opens only when standard currency purchase is
    /// allowed, otherwise a localized error appears.
    /// </summary>
    void ShowBankPopup(BuyButton button)
    {
        if(allowPurchaseCurrencyStandard)
        {
            GameObject go = (GameObject)Instantiate(bankContentPrefab);
            PopupStack.Instance.AddPopUp(go);
        }
        else
        {
            PopupStack.Instance.ShowMessage(Localization.Localize("Error_mobile_store_unavailable"));
        }
    }

    /// <summary>
    /// Without network it only shows a message. Otherwise it broadcasts the start and blocker text,
    /// and only when billing is supported flags the query as a user-started restore and queries the
    /// cached product ids.
    /// </summary>
    public void InventoryRefresh()
    {
        if(Application.internetReachability == NetworkReachability.NotReachable)
        {
            PopupStack.Instance.ShowMessage(Localization.Localize("Error_internet_connection_is_unreachabled"));
            return;
        }
        Messenger.Broadcast(EventId.InventoryRefreshStarted);
        Messenger.Broadcast<string>(EventId.CurrencyBalancePurchaseOccurred, "blocker_trying_to_get_inventory");
        if (googleBillingSupported)
        {
            _needShowMessages = true;
            GoogleIAB.queryInventory(currentProductIDs);
        }
    }

    /// <summary>
    /// Copies the store-formatted price string into the product's priceLabel.
    /// </summary>
    private void GoogleSkuInfo(GoogleSkuInfo s)
    {
        DebugUtils.Log("GoogleSkuInfo" + s);

        // GetProduct returns null for an sku missing from the current inventory, and the next
        // line then throws.
        Product prod = GetProduct(s.productId);
        prod.priceLabel = s.price;
    }
}
