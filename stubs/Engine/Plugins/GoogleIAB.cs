// Stand-in for the Google Play in-app billing plug-in (GoogleIAB*): answers unpaid, so the inventory never holds a purchase and every purchase fails.
using System;
using System.Collections.Generic;

public class GooglePurchase
{
    public enum GooglePurchaseState { Purchased }

    public string productId { get; set; }
    public string purchaseToken { get; set; }
    public GooglePurchaseState purchaseState { get; set; }
}

public class GoogleSkuInfo
{
    public string productId { get; set; }
    public string price { get; set; }
}

public static class GoogleIABManager
{
    public static event Action billingSupportedEvent;
    public static event Action<string> billingNotSupportedEvent;
    public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
    public static event Action<string> queryInventoryFailedEvent;
    public static event Action<GooglePurchase> purchaseSucceededEvent;
    public static event Action<string> purchaseFailedEvent;
    public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
    public static event Action<string> consumePurchaseFailedEvent;

    internal static void BillingSupported() { billingSupportedEvent?.Invoke(); }
    internal static void QueryInventorySucceeded(List<GoogleSkuInfo> skus) { queryInventorySucceededEvent?.Invoke(new List<GooglePurchase>(), skus); }
    internal static void PurchaseFailed(string error) { purchaseFailedEvent?.Invoke(error); }
    internal static void ConsumePurchaseFailed(string error) { consumePurchaseFailedEvent?.Invoke(error); }
}

public static class GoogleIAB
{
    /// <summary>
    /// The key is ignored and billing is always reported as supported, where the real service can
    /// report it unsupported.
    /// </summary>
    public static void init(string publicKey) { PluginQueue.Later(GoogleIABManager.BillingSupported); }

    public static void unbindService() { }

    public static void queryInventory(string[] skus)
    {
        var infos = new List<GoogleSkuInfo>();
        foreach (var sku in skus)
            infos.Add(new GoogleSkuInfo { productId = sku, price = "$3.99" });
        PluginQueue.Later(() => GoogleIABManager.QueryInventorySucceeded(infos));
    }

    public static void purchaseProduct(string sku) { PluginQueue.Later(() => GoogleIABManager.PurchaseFailed("Billing unavailable: " + sku + " cannot be bought here")); }

    public static void consumeProduct(string sku) { PluginQueue.Later(() => GoogleIABManager.ConsumePurchaseFailed("Item not owned: " + sku)); }
}
