using UnityEngine;
using System.Collections;

/// <summary>
/// Shop state parsed from a server JSON hashtable. Keys that are absent keep the field's current or
/// default value.
/// </summary>
public class ShopResponse : CommonResponse
{
    /// <summary>Premium currency.</summary>
    public int balance;
    /// <summary>Coins the player holds.</summary>
    public int coins;
    /// <summary>Extra cards the player holds (shop/cards).</summary>
    public CardProfile[] cards;
    /// <summary>How many extra cards the player may take into a game.</summary>
    public int allowed;
    /// <summary>Text key of a popup the server asks to show; null for none.</summary>
    public string popup;
    /// <summary>Currency of the purchase answered ("coins", "crystals" …).</summary>
    public string purchaseType;
    public float adjustAmount;
    /// <summary>Stamina after the purchase, when the purchase restored some.</summary>
    public int? stamina;
    /// <summary>Non-zero when the server reset the player's game data.</summary>
    public int gmdd;
    /// <summary>Sku of the product the answer is about.</summary>
    public string shopPrdName;
    /// <summary>Products a bought booster gives, to be activated as it opens.</summary>
    public Product[] productsForActivation;
    /// <summary>Card products.</summary>
    public Product[] products;
    /// <summary>Level of the dungeon. Dungeon number.</summary>
    public int levelLock;
    public int playerLevel;
    /// <summary>Map image name. Usually should be the same as the dungeon is.</summary>
    public string levelMapAsset;
    /// <summary>URL of the web with the terms and conditions.</summary>
    public string termsURL;
    public float refundTime;
    /// <summary>Current shop URLs.</summary>
    public string[] urls;
    /// <summary>Free card drops per a boss dungeon.</summary>
    public PlayerToken[] freeCardDrops;
    /// <summary>Rarity card prizes.</summary>
    public CardProfile[] rarityCardDrops;
    /// <summary>
    /// Default of 5 is kept when the response carries no "rarityCheckDelta".
    /// </summary>
    public int rarityCheckDelta = 5;
    
    public ShopResponse()
    {
    }
    
    public ShopResponse(Hashtable hash) : base(hash)
    {
    }
    
    public override void FromJson(Hashtable hash)
    {
        base.FromJson(hash);
        
        if (hash.Contains("gold"))
        {
            balance = (int)hash["gold"];
        }

        if (hash.Contains("coins")) coins = (int)hash["coins"];
        if (hash.Contains("cards")) cards = ((ArrayList)hash["cards"]).toArray<CardProfile>();
        if (hash.Contains("allowed")) allowed = (int)hash["allowed"];
        if (hash.Contains("popup")) popup = (string)hash["popup"];
        if (hash.Contains("purchaseType")) purchaseType = (string)hash["purchaseType"];
        if (hash.Contains("adjustAmount")) adjustAmount = hash.GetFloat("adjustAmount");
        if (hash.Contains("stamina")) stamina = (int)hash["stamina"];
        if (hash.Contains("gmdd")) gmdd = (int)hash["gmdd"];
        if (hash.Contains("shopPrdName")) shopPrdName = (string)hash["shopPrdName"];
        if (hash.Contains("productsForActivation")) productsForActivation = ((ArrayList)hash["productsForActivation"]).toArray<Product>();
        
        if (hash.Contains("products"))
        {
            products = ((ArrayList)hash["products"]).toArray<Product>();
        }
        
        if (hash.Contains("playerLevel"))
        {
            playerLevel = (int)hash["playerLevel"];
        }
        
        // The JSON key is lowercase "levellock", unlike the field name.
        if (hash.Contains("levellock"))
        {
            levelLock = (int)hash["levellock"];
        }

        if (hash.Contains("termsUrl"))
        {
            termsURL = (string)hash["termsUrl"];
        }

        if (hash.Contains("mapImage"))
        {
            levelMapAsset = (string)hash["mapImage"];
        }

        if (hash.Contains("rarityCardDrops"))
        {
            rarityCardDrops = ((ArrayList)hash["rarityCardDrops"]).toArray<CardProfile>();
        }

        if (hash.Contains("refundTime"))
        {
            refundTime = hash.GetFloat("refundTime");
        }

        if (hash.Contains("urls"))
        {
            urls = ((ArrayList)hash["urls"]).asArray<string>();
        }

        if (hash.Contains("freeCardDrops"))
        {
            freeCardDrops = ((ArrayList)hash["freeCardDrops"]).toArray<PlayerToken>();
        }

        // Empty unless the server sends it; an empty root leaves product asset paths untouched.
        string cdnProducts = string.Empty;
        
        if (hash.Contains("cdnProducts"))
        {
            cdnProducts = (string)hash["cdnProducts"];
        }

        // Empty unless the server sends it; when empty no product gets a price string.
        string platform = string.Empty;

        if (hash.Contains("platform"))
        {
            platform = (string)hash["platform"];
        }
        
        if (hash.Contains("rarityCheckDelta"))
        {
            rarityCheckDelta = (int)hash["rarityCheckDelta"];
        }

        // Add CDN root to product thumbs
        if (products != null)
        {
            if (!string.IsNullOrEmpty(cdnProducts))
            {
                foreach (Product product in products)
                {
                    // Prefixes in place, so parsing the same objects twice would prefix the root
                    // twice.
                    product.asset = cdnProducts + product.asset;
                }
            }
            
            // Runs after the CDN prefix, so booster packs receive the full asset paths. Entries
            // that are null or not of type "booster" are filtered out.
            BoosterPacksConfig.Instance.LoadFromProducts(System.Array.FindAll(products, IsBoosterPack));

            if (!string.IsNullOrEmpty(platform) && products != null)
            {
                foreach (Product product in products)
                {
                    // Products with a zero cash price keep whatever price string they already had.
                    if (product.priceCash != 0.0)
                    {
                        // For example, a priceCash of 1.99 with platform "ios" gives "1.99/ios".
                        product.priceLabel = product.priceCash.ToString() + "/" + platform;
                    }
                }
            }
        }
    }
    
    static bool IsBoosterPack( Product p)
    {
        return p != null && p.category == ShopController.ProductType.booster.ToString();
    }
}
