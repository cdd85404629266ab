// Stand-in for the Prime31 Google In-App Billing plugin: it answers as an unpaid store, nothing is ever bought.
// GoogleIAB.OwnForTest is for a test's own code only: no start, setting or command may call it,
// and no file or environment variable makes a product owned.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Prime31
{
    public class GooglePurchase
    {
        public enum GooglePurchaseState
        {
            Purchased,
            Canceled,
            Refunded
        }

        public string productId { get; set; }
        public string orderId { get; set; }
        public GooglePurchaseState purchaseState { get; set; }
    }

    public class GoogleSkuInfo
    {
        public string productId { get; set; }
        public string price { get; set; }
        public string title { get; set; }
    }

    public static class GoogleIAB
    {
        // Google's BILLING_RESPONSE_RESULT_USER_CANCELED, sent with the "unpaid" failure.
        const int UnpaidResponse = 1;
        static readonly HashSet<string> sOwned = new HashSet<string>();

        public static void init(string publicKey)
        {
            GoogleIABManager.BillingSupported();
        }

        public static void queryInventory(string[] skus)
        {
            var owned = (skus ?? new string[0]).Where(sOwned.Contains).Distinct().ToList();
            var purchases = owned.Select(Purchase).ToList();
            var infos = owned.Select(s => new GoogleSkuInfo { productId = s, price = "", title = s }).ToList();
            GoogleIABManager.QueryInventorySucceeded(purchases, infos);
        }

        public static void purchaseProduct(string sku)
        {
            if (sku != null && sOwned.Contains(sku))
            {
                GoogleIABManager.PurchaseSucceeded(Purchase(sku));
            }
            else
            {
                GoogleIABManager.PurchaseFailed("unpaid", UnpaidResponse);
            }
        }

        // Stand-in only, for a test's own call: the product counts as bought.
        public static void OwnForTest(string sku)
        {
            sOwned.Add(sku);
        }

        // Stand-in only: nothing is owned any more.
        public static void ResetForTest()
        {
            sOwned.Clear();
        }

        static GooglePurchase Purchase(string sku)
        {
            return new GooglePurchase { productId = sku, orderId = "test-" + sku, purchaseState = GooglePurchase.GooglePurchaseState.Purchased };
        }
    }

    // Raises its events during the next engine frame.
    public static class GoogleIABManager
    {
        public static event Action billingSupportedEvent;
        public static event Action<string> billingNotSupportedEvent;
        public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
        public static event Action<string> queryInventoryFailedEvent;
        public static event Action<GooglePurchase> purchaseSucceededEvent;
        public static event Action<string, int> purchaseFailedEvent;

        internal static void BillingSupported()
        {
            Prime31Dispatcher.Post(() => billingSupportedEvent?.Invoke());
        }

        internal static void QueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
        {
            Prime31Dispatcher.Post(() => queryInventorySucceededEvent?.Invoke(purchases, skus));
        }

        internal static void PurchaseSucceeded(GooglePurchase purchase)
        {
            Prime31Dispatcher.Post(() => purchaseSucceededEvent?.Invoke(purchase));
        }

        internal static void PurchaseFailed(string error, int response)
        {
            Prime31Dispatcher.Post(() => purchaseFailedEvent?.Invoke(error, response));
        }
    }
}
