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
        public string productId { get; set; }
    }

    public class GoogleSkuInfo
    {
    }

    public static class GoogleIAB
    {
        static readonly HashSet<string> sOwned = new HashSet<string>();

        public static void init(string publicKey)
        {
        }

        public static void queryInventory(string[] skus)
        {
            var owned = skus.Where(sOwned.Contains).Distinct().ToList();
            var purchases = owned.Select(Purchase).ToList();
            var infos = owned.Select(s => new GoogleSkuInfo()).ToList();
            GoogleIABManager.QueryInventorySucceeded(purchases, infos);
        }

        public static void purchaseProduct(string sku)
        {
            if (sOwned.Contains(sku))
            {
                GoogleIABManager.PurchaseSucceeded(Purchase(sku));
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
            return new GooglePurchase { productId = sku };
        }
    }

    // Raises its events during the next engine frame.
    public static class GoogleIABManager
    {
        public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
        public static event Action<GooglePurchase> purchaseSucceededEvent;

        internal static void QueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
        {
            Prime31Dispatcher.Post(() => queryInventorySucceededEvent?.Invoke(purchases, skus));
        }

        internal static void PurchaseSucceeded(GooglePurchase purchase)
        {
            Prime31Dispatcher.Post(() => purchaseSucceededEvent?.Invoke(purchase));
        }
    }
}
