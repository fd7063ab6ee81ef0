// Stand-in for the Prime31 Google Play billing plug-in: the store answers unpaid (nothing owned, a consume fails; no purchase is ever made).
using System;
using System.Collections.Generic;
using UnityEngine;
using PnixCommon;

namespace Prime31
{
    public class GooglePurchase
    {
        public string productId { get; set; }
        public string orderId { get; set; }
        public string purchaseToken { get; set; }
    }

    public class GoogleSkuInfo { }

    public static class GoogleIAB
    {
        // Test hook only (never set by game code): purchases the store reports as owned and lets consume.
        public static readonly List<GooglePurchase> TestPurchases = new List<GooglePurchase>();

        static GoogleIAB() { Engine.OnReset += TestPurchases.Clear; }

        public static void init(string publicKey) { StubRunner.Later(GoogleIABManager.BillingSupported); }

        public static void queryInventory(string[] skus)
        {
            List<GooglePurchase> owned = TestPurchases.FindAll(p => Array.IndexOf(skus, p.productId) >= 0);
            StubRunner.Later(() => GoogleIABManager.Inventory(owned));
        }

        public static void consumeProduct(string sku)
        {
            StubRunner.Later(() =>
            {
                GooglePurchase p = TestPurchases.Find(x => x.productId == sku);
                if (p != null) TestPurchases.Remove(p);
                GoogleIABManager.Consumed(p, sku);
            });
        }
    }

    public static class GoogleIABManager
    {
        public static event Action billingSupportedEvent;
        public static event Action<string> billingNotSupportedEvent;
        public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
        public static event Action<string> queryInventoryFailedEvent;
        public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
        public static event Action<GooglePurchase> purchaseSucceededEvent;
        public static event Action<string, int> purchaseFailedEvent;
        public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
        public static event Action<string> consumePurchaseFailedEvent;

        // A reset drops the subscribers of the events raised here (destroyed objects never unsubscribe).
        static GoogleIABManager()
        {
            Engine.OnReset += () =>
            {
                billingSupportedEvent = null;
                queryInventorySucceededEvent = null;
                purchaseCompleteAwaitingVerificationEvent = null;
                purchaseSucceededEvent = null;
                purchaseFailedEvent = null;
                consumePurchaseSucceededEvent = null;
                consumePurchaseFailedEvent = null;
            };
        }

        internal static void BillingSupported() { billingSupportedEvent?.Invoke(); }
        /// <summary>
        /// In this stub the sku details list is always empty. Prime31 returns details for each
        /// queried sku that the store knows.
        /// </summary>
        internal static void Inventory(List<GooglePurchase> owned) { queryInventorySucceededEvent?.Invoke(owned, new List<GoogleSkuInfo>()); }

        internal static void Consumed(GooglePurchase p, string sku)
        {
            if (p != null) consumePurchaseSucceededEvent?.Invoke(p);
            else consumePurchaseFailedEvent?.Invoke("Consume refused: " + sku + " is not owned");
        }
    }
}
