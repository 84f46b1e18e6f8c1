// Stand-in for the game's server: the shop's catalogue, made at start from the game's own configs in Resources/ (teams, team colours, avatar packs, extra cards, the spyglass, currency packs; booster packs from the bundled catalogue) and priced from the game's bundled catalogue (shopsettings.xml).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace GameServerStandIn;

public sealed partial class GameServer
{
    /// <summary>The suffix the game puts after a config's sku to name its product (ShopController.skuSuffix); avatar packs name the whole sku.</summary>
    const string SkuSuffix = "_pirates";

    /// <summary>
    /// One product per team (its id the team's), the team colours, each avatar pack, each extra
    /// card (its id the card's) and each currency pack. Prices, own limits, whether the product is
    /// free and the units a new player owns come from the bundled catalogue's entry of the same sku
    /// (the client's own starting inventory); a currency pack it doesn't list costs its external
    /// price in real money.
    /// </summary>
    void LoadCatalogue()
    {
        string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
        Func<string, XElement> load = name => XDocument.Load(Path.Combine(dir, name)).Root;
        var bundled = load("shopsettings.xml").Element("Products").Elements("Product").ToDictionary(p => (string)p.Element("SKU"));
        Action<int, string, string, XElement> add = (id, sku, category, config) =>
        {
            XElement entry;
            bundled.TryGetValue(sku, out entry);
            Func<string, double> number = name => entry != null && entry.Element(name) != null ? double.Parse(entry.Element(name).Value, CultureInfo.InvariantCulture) : 0;
            store.Products.Add(new Product
            {
                Id = id,
                Sku = sku,
                Category = category,
                CoinCost = (int)number("Price"),
                CrystalCost = (int)number("premiumCost"),
                CashPrice = entry != null ? number("priceCash") : (double?)config.Element("ExternalPrice") ?? 0,
                OwnLimit = (int)number("quantity_own_limit"),
                Consumable = entry != null ? number("consumable") == 1 : (int?)config.Element("Consumable") == 1,
                Free = number("IsFree") == 1,
                Starting = (int)number("quantity"),
                Name = (string)entry?.Element("name"),
                Description = (string)entry?.Element("description"),
                Asset = (string)entry?.Element("asset")
            });
        };
        foreach (var team in load("Configs/Shop/Teams/TeamsConfig.xml").Element("Teams").Elements("Team"))
        {
            add((int)team.Element("Id"), team.Element("SKU").Value + SkuSuffix, "deck", team);
        }
        var colors = load("TeamColorsConfig.xml");
        add(0, colors.Element("SKU").Value + SkuSuffix, "colors", colors);
        foreach (var pack in load("AvatarsConfig.xml").Element("AvatarPacks").Elements("AvatarPack"))
        {
            add(0, pack.Element("SKU").Value, "avatars", pack);
        }
        foreach (var card in load("extracardsconfig.xml").Element("ExtraCards").Elements("ExtraCard"))
        {
            add((int)card.Element("UID"), card.Element("SKU").Value + SkuSuffix, "card", card);
        }
        var spyglass = load("Configs/Spyglasses.xml");
        add(0, spyglass.Element("SKU").Value + SkuSuffix, "misc", spyglass);
        // The spyglass bought for one game (the game's InAppId.REINFORSMENTS_SPYGLASS, no suffix), unpriced in the bundled catalogue.
        add(0, "REINFORSMENTS_SPYGLASS", "misc", spyglass);
        // Booster packs have no config of their own: the client makes them from the catalogue (BoosterPacksConfig.LoadFromProducts).
        foreach (var booster in bundled.Values.Where(p => (string)p.Element("category") == "booster"))
        {
            add(0, booster.Element("SKU").Value, "booster", booster);
        }
        // The currency packs' config (CurrencyPacksConfig), under its hidden resource name.
        foreach (var pack in load("_1168686305.xml").Elements().SelectMany(packs => packs.Elements("CurrencyPack")))
        {
            add(0, pack.Element("SKU").Value + SkuSuffix, "balance", pack);
        }
    }
}
