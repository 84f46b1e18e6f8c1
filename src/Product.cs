/*
 * Describes one shop product as the server sends it and as XML defaults load it: identity, coin
 * and premium prices, store names, bundle data and ownership counters. FromJson copies each field
 * only when its key is present. ToJsonObject writes the fields back under the same keys, with the
 * two bools as 1 or 0. The coin price is stored through EncodeValue and read through DecodeValue,
 * so code using the property only ever sees the plain number. The premium-cost key fills both
 * premiumCost and priceForVIP.
 */
using System.Collections;
using System.Xml.Serialization;

public class Product : JsonInterface
{
    #region Product properties
    
    [XmlElement("ProductID")]
    public ShopController.ProductIDs productID;

    /// <summary>
    /// Holds coinCost only in encoded form; read and write it through the property, never directly.
    /// </summary>
    private int cacheCoinCost;

    /// <summary>
    /// Цена продукта в игровой валюте.
    /// </summary>
    [XmlElement(ElementName = "Price", DataType = "int")]
    public int coinCost
    {
      // The stored value is kept encoded: EncodeValue on set, DecodeValue on get.
      get { return cacheCoinCost.DecodeValue(); }
      set { cacheCoinCost = value.EncodeValue(); }
    }

    private double cachePremiumCost;
      
    /// <summary>
    /// Цена продукта в премиум валюте.
    /// </summary>
    public double premiumCost;

    /// <summary>
    /// SKU.
    /// </summary>
    [XmlElement("SKU")]
    public string sku;

      /// <summary>
    /// Статус продукта.
    /// </summary>
    [XmlElement(ElementName = "Status", DataType = "int")]
    public int bonusCanBeGeted;
    /// <summary>
    /// Store names start as empty strings, so a missing key gives an empty name rather than null.
    /// </summary>
    public string gameCenterName = string.Empty;
    public string appStoreName = string.Empty;
    public string googlePlayName = string.Empty;
    public string windowsStoreName = string.Empty;
    public string windowsStoreFormalName = string.Empty;
    public string additionalStoreName = string.Empty;
    public int experiencePoints;
    [XmlElement(ElementName = "IsFree", DataType = "int")]
    public int isFree;

    /// <summary>
    /// Filled from the same key as premiumCost, and it is the value ToJsonObject writes back under
    /// that key. PricingLabel shows a VIP price only when this is non-zero.
    /// </summary>
    public double priceForVIP;
    /// <summary>
    /// Neither FromJson nor ToJsonObject touches this; on Android PricingLabel fills it from
    /// priceForVIP.
    /// </summary>
    public string priceLabel;
    public int amountOfGold;

    public int bundleUID = 0;
    public bool moneyInBank = false;

    /// <summary>Name key of the product.</summary>
    public string name;
    public string description;
    /// <summary>One of ShopController.ProductType's names ("card", "booster" …).</summary>
    public string category;
    /// <summary>Thumb or bundle path; the server's CDN root is put in front of it.</summary>
    public string asset;
    /// <summary>Units the player owns.</summary>
    public int quantity;
    /// <summary>Units the player may still come to own; 0 when no more can be had.</summary>
    public int quantity_own_limit;
    /// <summary>Units given for free instead of sold.</summary>
    public int numUnitsGranted;
    /// <summary>1 when the product is used up as it is used, so its quantity falls.</summary>
    public int consumable;
    /// <summary>1 when more units may be added to those owned.</summary>
    public int incremental;
    /// <summary>1 when the product can be used without limit.</summary>
    public int unlimited;
    /// <summary>Units that can still be activated.</summary>
    public int iqty;
    public int unlocked;
    public int selected;
    /// <summary>Only VIP players may buy it.</summary>
    public bool isVipPlayerRestricted;
    /// <summary>Price in real money.</summary>
    public double priceCash;

    #endregion

    #region serialization methods
    public override void FromJson(Hashtable p_productJson)
    {
      if (p_productJson.Contains(Fields.Product.ID))
      {
        // The int is cast to the ProductIDs enum with no range check, so a number with no matching
        // name still becomes an enum value.
        productID = (ShopController.ProductIDs)((int)p_productJson[Fields.Product.ID]);
      }
      if (p_productJson.Contains(Fields.Product.COIN_COST))
      {
        // Goes through the setter, so only the encoded number is stored.
        coinCost = ((int)p_productJson[Fields.Product.COIN_COST]);
      }
      if (p_productJson.Contains(Fields.Product.PREMIUM_COST))
      {
        premiumCost = p_productJson.GetDouble(Fields.Product.PREMIUM_COST);
      }
      if (p_productJson.Contains(Fields.Product.SKU))
      {
        sku = (string)p_productJson[Fields.Product.SKU];
      }
      if (p_productJson.Contains(Fields.Product.STATUS))
      {
        bonusCanBeGeted = ((int)p_productJson[Fields.Product.STATUS]);
      }
      if (p_productJson.Contains(Fields.Product.IS_FREE))
      {
        isFree = ((int)p_productJson[Fields.Product.IS_FREE]);
      }
      if (p_productJson.Contains(Fields.Product.PREMIUM_COST))
      {
        // The premium-cost key is read a second time here, so priceForVIP and premiumCost start
        // equal.
        priceForVIP = p_productJson.GetDouble(Fields.Product.PREMIUM_COST);
      }
      if (p_productJson.Contains(Fields.Product.AMOUNT_OF_GOLD))
      {
        amountOfGold = ((int)p_productJson[Fields.Product.AMOUNT_OF_GOLD]);
      }
      if (p_productJson.Contains(Fields.Product.CONTENT))
      {
        // The content key fills appStoreName, and ToJsonObject writes it back to that same key.
        appStoreName = (string)p_productJson[Fields.Product.CONTENT];
      }
      if (p_productJson.Contains(Fields.Product.GAME_CENTER_NAME))
      {
        gameCenterName = (string)p_productJson[Fields.Product.GAME_CENTER_NAME];
      }
      if (p_productJson.Contains(Fields.Product.GOOGLE_PLAY_NAME))
      {
        googlePlayName = (string)p_productJson[Fields.Product.GOOGLE_PLAY_NAME];
      }
      if (p_productJson.Contains(Fields.Product.WINDOWS_STORE_NAME))
      {
        windowsStoreName = (string)p_productJson[Fields.Product.WINDOWS_STORE_NAME];
      }
      if (p_productJson.Contains(Fields.Product.WINDOWS_STORE_FORMAL_NAME))
      {
        windowsStoreFormalName = (string)p_productJson[Fields.Product.WINDOWS_STORE_FORMAL_NAME];
      }
      if (p_productJson.Contains(Fields.Product.ADDITIONAL_STORE_NAME))
      {
        additionalStoreName = (string)p_productJson[Fields.Product.ADDITIONAL_STORE_NAME];
      }
      if (p_productJson.Contains(Fields.Product.EXPERIENCE_POINTS))
      {
        experiencePoints = ((int)p_productJson[Fields.Product.EXPERIENCE_POINTS]);
      }
      if (p_productJson.Contains(Fields.Product.BUNDLE_UID))
      {
        bundleUID = p_productJson.GetInt32(Fields.Product.BUNDLE_UID);
      }
      if (p_productJson.Contains(Fields.Product.MONEY_IN_BANK))
      {
        // Only 1 counts as true.
        moneyInBank = ((int)p_productJson[Fields.Product.MONEY_IN_BANK]) == 1;
      }
      // Each one-line read below copies a key only when present; the counters and flags go through
      // GetInt32 instead of a direct cast.
      if (p_productJson.Contains(Fields.Product.NAME)) name = (string)p_productJson[Fields.Product.NAME];
      if (p_productJson.Contains(Fields.Product.DESCRIPTION)) description = (string)p_productJson[Fields.Product.DESCRIPTION];
      if (p_productJson.Contains(Fields.Product.CATEGORY)) category = (string)p_productJson[Fields.Product.CATEGORY];
      if (p_productJson.Contains(Fields.Product.ASSET)) asset = (string)p_productJson[Fields.Product.ASSET];
      if (p_productJson.Contains(Fields.Product.QUANTITY)) quantity = p_productJson.GetInt32(Fields.Product.QUANTITY);
      if (p_productJson.Contains(Fields.Product.QUANTITY_OWN_LIMIT)) quantity_own_limit = p_productJson.GetInt32(Fields.Product.QUANTITY_OWN_LIMIT);
      if (p_productJson.Contains(Fields.Product.GRANTED)) numUnitsGranted = p_productJson.GetInt32(Fields.Product.GRANTED);
      if (p_productJson.Contains(Fields.Product.CONSUMABLE)) consumable = p_productJson.GetInt32(Fields.Product.CONSUMABLE);
      if (p_productJson.Contains(Fields.Product.INCREMENTAL)) incremental = p_productJson.GetInt32(Fields.Product.INCREMENTAL);
      if (p_productJson.Contains(Fields.Product.UNLIMITED)) unlimited = p_productJson.GetInt32(Fields.Product.UNLIMITED);
      if (p_productJson.Contains(Fields.Product.IQTY)) iqty = p_productJson.GetInt32(Fields.Product.IQTY);
      if (p_productJson.Contains(Fields.Product.UNLOCKED)) unlocked = p_productJson.GetInt32(Fields.Product.UNLOCKED);
      if (p_productJson.Contains(Fields.Product.SELECTED)) selected = p_productJson.GetInt32(Fields.Product.SELECTED);
      // Only 1 marks the product as VIP-only.
      if (p_productJson.Contains(Fields.Product.VIP_RESTRICTED)) isVipPlayerRestricted = p_productJson.GetInt32(Fields.Product.VIP_RESTRICTED) == 1;
      if (p_productJson.Contains(Fields.Product.PRICE_CASH)) priceCash = p_productJson.GetDouble(Fields.Product.PRICE_CASH);
    }
    /// <summary>
    /// Writes each listed field whether or not it was ever set, so after a round trip, keys that
    /// FromJson found missing are present with their default values.
    /// </summary>
    public override void ToJsonObject(Hashtable p_productJson)
    {
      // The enum value itself is stored, not its underlying int.
      p_productJson[Fields.Product.ID] = productID;
      // Writes the getter value, which has already been through DecodeValue.
      p_productJson[Fields.Product.COIN_COST] = coinCost;
      p_productJson[Fields.Product.SKU] = sku;
      p_productJson[Fields.Product.STATUS] = bonusCanBeGeted;
      p_productJson[Fields.Product.IS_FREE] = isFree;
      // priceForVIP goes under the premium-cost key and premiumCost is not written, so a change
      // made only to premiumCost does not reach the table.
      p_productJson[Fields.Product.PREMIUM_COST] = priceForVIP;
      p_productJson[Fields.Product.AMOUNT_OF_GOLD] = amountOfGold;
      p_productJson[Fields.Product.CONTENT] = appStoreName;
      p_productJson[Fields.Product.GAME_CENTER_NAME] = gameCenterName;
      p_productJson[Fields.Product.GOOGLE_PLAY_NAME] = googlePlayName;
      p_productJson[Fields.Product.WINDOWS_STORE_NAME] = windowsStoreName;
      p_productJson[Fields.Product.WINDOWS_STORE_FORMAL_NAME] = windowsStoreFormalName;
      p_productJson[Fields.Product.ADDITIONAL_STORE_NAME] = additionalStoreName;
      p_productJson[Fields.Product.EXPERIENCE_POINTS] = experiencePoints;

      p_productJson[Fields.Product.BUNDLE_UID] = bundleUID;
      // Bools go out as 1 or 0, matching the values FromJson turns back into true.
      p_productJson[Fields.Product.MONEY_IN_BANK] = moneyInBank ? 1 : 0;
      p_productJson[Fields.Product.NAME] = name;
      p_productJson[Fields.Product.DESCRIPTION] = description;
      p_productJson[Fields.Product.CATEGORY] = category;
      p_productJson[Fields.Product.ASSET] = asset;
      p_productJson[Fields.Product.QUANTITY] = quantity;
      p_productJson[Fields.Product.QUANTITY_OWN_LIMIT] = quantity_own_limit;
      p_productJson[Fields.Product.GRANTED] = numUnitsGranted;
      p_productJson[Fields.Product.CONSUMABLE] = consumable;
      p_productJson[Fields.Product.INCREMENTAL] = incremental;
      p_productJson[Fields.Product.UNLIMITED] = unlimited;
      p_productJson[Fields.Product.IQTY] = iqty;
      p_productJson[Fields.Product.UNLOCKED] = unlocked;
      p_productJson[Fields.Product.SELECTED] = selected;
      p_productJson[Fields.Product.VIP_RESTRICTED] = isVipPlayerRestricted ? 1 : 0;
      p_productJson[Fields.Product.PRICE_CASH] = priceCash;
    }
    #endregion
}
