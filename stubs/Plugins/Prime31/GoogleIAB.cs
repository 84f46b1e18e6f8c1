// Stand-in for the Prime31 Google Play billing plugin (GoogleIAB, GoogleIABManager): purchases fail and nothing is owned unless a test sets GoogleIAB.paid.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum PurchaseState { Purchased }

public class GooglePurchase
{
    public string productId;
    public string originalJson;
    public string signature;
    public PurchaseState purchaseState;

    public override string ToString() { return originalJson; }
}

public class GoogleSkuInfo
{
    public string productId;
    public string price;

    public override string ToString() { return productId + " " + price; }
}

public static class GoogleIAB
{
    /// <summary>Set by a test to have purchases go through; otherwise every purchase fails.</summary>
    public static bool paid;

    // Billing response codes the callers tell apart.
    const int BILLING_UNAVAILABLE = 3;
    const int ITEM_ALREADY_OWNED = 7;
    const int ITEM_NOT_OWNED = 8;

    static readonly List<GooglePurchase> owned = new List<GooglePurchase>();

    public static void init(string publicKey)
    {
        GoogleIABManager.BillingSupported();
    }

    public static void unbindService() { }

    /// <summary>Answers with the owned purchases among the skus; no store prices are known here.</summary>
    public static void queryInventory(string[] skus)
    {
        var purchases = owned.FindAll(p => Array.IndexOf(skus, p.productId) >= 0);
        GoogleIABManager.QueryInventorySucceeded(purchases, new List<GoogleSkuInfo>());
    }

    public static void purchaseProduct(string sku, string developerPayload)
    {
        if (owned.Exists(p => p.productId == sku))
        {
            GoogleIABManager.PurchaseFailed("Item already owned: " + sku, ITEM_ALREADY_OWNED);
            return;
        }
        if (!paid)
        {
            GoogleIABManager.PurchaseFailed("Billing is not available: " + sku + " was not bought", BILLING_UNAVAILABLE);
            return;
        }
        var purchase = new GooglePurchase
        {
            productId = sku,
            purchaseState = PurchaseState.Purchased,
            originalJson = "{\"productId\":\"" + sku + "\",\"developerPayload\":\"" + developerPayload + "\",\"purchaseState\":0}",
            signature = string.Empty
        };
        owned.Add(purchase);
        GoogleIABManager.PurchaseCompleteAwaitingVerification(purchase.originalJson, purchase.signature);
        GoogleIABManager.PurchaseSucceeded(purchase);
    }

    public static void consumeProduct(string sku)
    {
        var purchase = owned.Find(p => p.productId == sku);
        if (purchase == null)
        {
            GoogleIABManager.ConsumePurchaseFailed("Item not owned (" + ITEM_NOT_OWNED + "): " + sku);
            return;
        }
        owned.Remove(purchase);
        GoogleIABManager.ConsumePurchaseSucceeded(purchase);
    }
}

/// <summary>The object the plugin reports through; its events are static, as the callers subscribe to them.</summary>
public class GoogleIABManager : MonoBehaviour
{
    public static event Action billingSupportedEvent;
    public static event Action<string> billingNotSupportedEvent;
    public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
    public static event Action<GooglePurchase> purchaseSucceededEvent;
    public static event Action<string, int> purchaseFailedEvent;
    public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
    public static event Action<string> consumePurchaseFailedEvent;
    public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
    public static event Action<string> queryInventoryFailedEvent;

    internal static void BillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }
    internal static void PurchaseCompleteAwaitingVerification(string purchaseData, string signature) { if (purchaseCompleteAwaitingVerificationEvent != null) purchaseCompleteAwaitingVerificationEvent(purchaseData, signature); }
    internal static void PurchaseSucceeded(GooglePurchase purchase) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase); }
    internal static void PurchaseFailed(string error, int response) { if (purchaseFailedEvent != null) purchaseFailedEvent(error, response); }
    internal static void ConsumePurchaseSucceeded(GooglePurchase purchase) { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(purchase); }
    internal static void ConsumePurchaseFailed(string error) { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error); }
    internal static void QueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases, skus); }
}
