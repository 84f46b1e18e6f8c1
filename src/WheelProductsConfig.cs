/*
 * Lazily loads the wheel product list from the Data/WheelProducts XML resource, whose root element
 * is Config, on first access to Instance and then caches it. Loading also records each product's
 * cost currency in the shared base product table, keyed by sku plus the shop's sku suffix. Icon
 * lookup scans the list in order by sku.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

public class WheelProductsConfig
{
  private static WheelProductsConfig _instance;

  [XmlArray("WheelProducts")]
  [XmlArrayItem("WheelProduct")]
  public List<WheelProduct> Items = new List<WheelProduct>();

  public static WheelProductsConfig Instance
  {
    get
    {
      if (_instance == null)
      {
        // This empty instance is replaced by the deserialized one a few steps later.
        _instance = new WheelProductsConfig();
        TextAsset textAsset =
          ResourcesHelper.Load("Data/WheelProducts", typeof(TextAsset)) as TextAsset;
        XmlSerializer xmlSerializer = new XmlSerializer(typeof(WheelProductsConfig),
          new XmlRootAttribute("Config"));
        using (TextReader textReader = new StringReader(textAsset.text))
        {
          _instance = xmlSerializer.Deserialize(textReader) as WheelProductsConfig;
        }

        _instance.Items.ForEach(i => BaseProductConfig._all[i.sku + ShopController.skuSuffix] = i.CostCurrency);
      }

      return _instance;
    }
  }

  public string GetPrizeIconByProductId(string itemId)
  {
    for (int i = 0; i < Items.Count; i++)
    {
      if (Items[i].sku == itemId)
      {
        return Items[i].icon;
      }
    }

    // An unknown id yields null, which WheelOfFortune then assigns as the slot's sprite name.
    return null;
  }
}
