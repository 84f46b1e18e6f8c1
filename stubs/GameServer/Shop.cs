// Stand-in for the game's server: the shop (shop/…): the catalogue, balances, purchases with coins or crystals, and crafting the player's own cards; purchases with real money are refused.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServerStandIn;

public sealed partial class GameServer
{
    void AddShopMethods()
    {
        Add("shop/index", call => ShopAnswer(call.User));
        Add("shop/cards", ShopCards);
        Add("shop/ping", ShopPing);
        Add("shop/purchase", Purchase);
        Add("shop/craft", Craft);
        // The crystals a watched video grants (NetworkController.GetGemsAfterVideo): the ads
        // stand-ins show no video, so none is granted.
        Add("shop/video", call => Error(NotAcceptable, "no video was watched"));
        // Store and Steam purchases are paid with real money: this server grants none of them.
        foreach (string method in new[] { "shop/steam/finalize", "shop/google", "shop/googleverify", "shop/googleorder", "shop/googleconsume" })
        {
            Add(method, call => Error(Forbidden, "purchases with real money are not offered"));
        }
        // Steam's cart: the client shows the refusal's message only on code 500 (ShopController.UpdateCartOnServerSuccessfully).
        Add("shop/steam/init", call => Error(InternalServerError, "purchases with real money are not offered"));
    }

    /// <summary>ShopResponse: crystals as "gold", coins, and the catalogue with the units the player owns.</summary>
    Json ShopAnswer(User me)
    {
        Json answer = Answer(Ok);
        answer["gold"] = me.Gems;
        answer["coins"] = me.Coins;
        answer["products"] = store.Products.Select(p => (object)ProductEntry(p, me)).ToList();
        return answer;
    }

    /// <summary>A product under the keys Product.FromJson reads (Fields.Product).</summary>
    static Json ProductEntry(Product product, User me)
    {
        int owned;
        me.Owned.TryGetValue(product.Sku, out owned);
        var entry = new Json
        {
            { "ID", product.Id },
            { "SKU", product.Sku },
            { "CATEGORY", product.Category },
            { "COIN_COST", product.CoinCost },
            { "PREMIUM_COST", (double)product.CrystalCost },
            { "PRICE_CASH", product.CashPrice },
            { "QUANTITY", owned },
            { "QUANTITY_OWN_LIMIT", product.OwnLimit },
            { "CONSUMABLE", product.Consumable ? 1 : 0 }
        };
        foreach (var (key, text) in new[] { ("NAME", product.Name), ("DESCRIPTION", product.Description), ("ASSET", product.Asset) })
        {
            if (text != null) entry[key] = text;
        }
        return entry;
    }

    /// <summary>deck, level, blitz: the card products the player owns (CardProfile), all of which it may take into a game.</summary>
    Json ShopCards(Call call)
    {
        Json answer = Answer(Ok);
        answer["cards"] = CardEntries(call.User);
        answer["allowed"] = store.Products.Where(p => p.Category == "card" && call.User.Owned.ContainsKey(p.Sku)).Sum(p => call.User.Owned[p.Sku]);
        return answer;
    }

    /// <summary>The cards the player owns; card_category is the card's rarity (ProductCategory), and the game's configs give none: every card is common.</summary>
    List<object> CardEntries(User me)
    {
        return store.Products.Where(p => p.Category == "card" && me.Owned.GetValueOrDefault(p.Sku) > 0).Select(p => (object)new Json
        {
            { "card_id", p.Sku },
            { "available", me.Owned[p.Sku] },
            { "in_use", 0 },
            { "card_category", "COMMON" }
        }).ToList();
    }

    /// <summary>
    /// cards (a JSON list of skus, CraftCardsForm.SM_CraftCard): two or more cards the player owns
    /// are spent, and the player gets one card of the catalogue: the first card product, in the
    /// catalogue's order, that is none of those posted (when every card was posted, the first).
    /// Answers id_card and shop_cards, the cards the player owns after the craft (CraftResponse).
    /// </summary>
    Json Craft(Call call)
    {
        User me = call.User;
        List<string> posted;
        try { posted = System.Text.Json.JsonSerializer.Deserialize<List<string>>(call.Text("cards")) ?? new List<string>(); }
        catch (System.Text.Json.JsonException) { return Error(NotAcceptable, "no cards were posted"); }
        if (posted.Count < 2)
        {
            return Error(NotAcceptable, "crafting takes two cards or more");
        }
        if (posted.GroupBy(sku => sku).Any(g => me.Owned.GetValueOrDefault(g.Key) < g.Count()))
        {
            return Error(NotAcceptable, "the cards are not the player's");
        }
        var catalogue = store.Products.Where(p => p.Category == "card").ToList();
        var made = catalogue.FirstOrDefault(p => !posted.Contains(p.Sku)) ?? catalogue.First();
        foreach (string sku in posted)
        {
            me.Owned[sku]--;
        }
        me.Owned[made.Sku] = me.Owned.GetValueOrDefault(made.Sku) + 1;
        store.TouchProfile(me);
        Json answer = Answer(Ok);
        answer["id_card"] = made.Sku;
        answer["shop_cards"] = CardEntries(me);
        return answer;
    }

    /// <summary>balance: 304 when the client's crystals match the server's, else 200 and the client fetches the shop again.</summary>
    Json ShopPing(Call call)
    {
        return Answer(call.Int("balance") == call.User.Gems ? NotModified : Ok);
    }

    /// <summary>
    /// check, mode, amount, quantity, sku, user (ShopController.ShowPurchasePopup): a product with a
    /// coin price is paid in coins, one with a crystal price in crystals, when the player has
    /// enough; a free one is taken at no cost; one with only a cash price needs real money and is refused.
    /// A booster pack bought is opened at once: it gives one of each card product of the catalogue
    /// (productsForActivation), and is not kept.
    /// </summary>
    Json Purchase(Call call)
    {
        User me = call.User;
        var product = store.FindProduct(call.Text("sku"));
        if (product == null)
        {
            return Error(NotFound, "no such product");
        }
        int quantity = Math.Max(1, call.Int("quantity"));
        string currency;
        if (product.CoinCost > 0)
        {
            int cost = product.CoinCost * quantity;
            if (me.Coins < cost)
            {
                return Error(NotAcceptable, "not enough coins");
            }
            me.Coins -= cost;
            currency = "coins";
        }
        else if (product.CrystalCost > 0)
        {
            int cost = product.CrystalCost * quantity;
            if (me.Gems < cost)
            {
                return Error(NotAcceptable, "not enough crystals");
            }
            me.Gems -= cost;
            currency = "crystals";
        }
        else if (product.Free && product.CashPrice == 0)
        {
            currency = "coins";
        }
        else
        {
            return Error(Forbidden, "purchases with real money are not offered");
        }
        // A booster pack is opened as it is bought: the player gets one of each card of the catalogue.
        var opened = product.Category == "booster" ? store.Products.Where(p => p.Category == "card").ToList() : new List<Product> { product };
        foreach (var got in opened)
        {
            me.Owned[got.Sku] = me.Owned.GetValueOrDefault(got.Sku) + quantity;
        }
        store.TouchProfile(me);
        PushProfile(me);
        Json answer = ShopAnswer(me);
        if (product.Category == "booster")
        {
            answer["productsForActivation"] = opened.Select(p => (object)ProductEntry(p, me)).ToList();
        }
        answer["purchaseType"] = currency;
        answer["shopPrdName"] = product.Sku;
        return answer;
    }
}
