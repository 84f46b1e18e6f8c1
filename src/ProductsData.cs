/*
 * Wraps the product catalogue: a last-update stamp, the product array, the account balance and
 * coins, plus a UI order kept encoded through EncodeValue and DecodeValue. XML attributes map it
 * to a ProductDefaults document, and FromJson and ToJsonObject map it to a hashtable, each key
 * read only when present.
 */
using System.Xml.Serialization;
using System.Collections;

[XmlRoot("ProductDefaults")]
public class ProductsData : JsonInterface
{
  #region Xml Serialized properties

  [XmlElement(ElementName = "LastUpdate", DataType = "int")]
  public int lastUpdate;

  [XmlArray("Products")]
  [XmlArrayItem("Product")]
  public Product[] products;

  [XmlElement(ElementName = "AccountBalance", DataType = "int")]
  public int accountBalance;

  [XmlElement(ElementName = "Coins", DataType = "int")]
  public int coins;
  #endregion


  /// <summary>
  /// Holds uiOrder in encoded form; always go through the property.
  /// </summary>
  private int cacheUIOrder;

  /// <summary>
  /// Gets or sets the UI order.
  /// </summary>
  /// <value>The UI order.</value>
  public int uiOrder
  {
    get { return cacheUIOrder.DecodeValue(); }
    set { cacheUIOrder = value.EncodeValue(); }
  }

  #region serialized methods
  public override void FromJson(Hashtable productJson)
  {
    if (productJson.Contains(CommonFields.LAST_UPDATE))
    {
      lastUpdate = ((int)productJson[CommonFields.LAST_UPDATE]);
    }
    if (productJson.Contains(CommonFields.PRODUCTS))
    {
      // The value must be an ArrayList; each element becomes a Product through toArray.
      products = MiniJsonExtensions.toArray<Product>((ArrayList)productJson[CommonFields.PRODUCTS]);
    }
    if (productJson.Contains(CommonFields.UI_ORDER))
    {
      uiOrder = ((int)productJson[CommonFields.UI_ORDER]);
    }
    if (productJson.Contains(CommonFields.ACCOUNT_BALANCE))
    {
      accountBalance = ((int)productJson[CommonFields.ACCOUNT_BALANCE]);
    }
    if (productJson.Contains(CommonFields.COINS))
    {
      coins = ((int)productJson[CommonFields.COINS]);
    }
  }
  public override void ToJsonObject(Hashtable productJson)
  {
    productJson[CommonFields.LAST_UPDATE] = lastUpdate;
    // The Product array itself is put into the table, not a list of hashtables.
    productJson[CommonFields.PRODUCTS] =  products;
    productJson[CommonFields.UI_ORDER] = uiOrder;
    productJson[CommonFields.ACCOUNT_BALANCE] = accountBalance;
    productJson[CommonFields.COINS] = coins;
  }
  #endregion

  /// <summary>
  /// The day the daily bonus coins were last collected; 0 (as a language change sets it) means
  /// not collected yet.
  /// </summary>
  [XmlIgnore]
  public int lastDayCollectedBonusCoins;
}
