// Stand-in for the platform store behind Unity IAP and SIS (billing is not rebuilt): plain prices, and every
// purchase is answered unpaid unless a test has set PayNextPurchase.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class StoreStandIn : IStoreController, IExtensionProvider
    {
        /// <summary>Test-only switch: the next purchase is paid, once. Never set by the game or the host.</summary>
        public static bool PayNextPurchase;

        static Dictionary<string, string> prices = new Dictionary<string, string>
        {
            { "1000_gold_pack", "$0.99" },
            { "2000_gold_pack", "$1.99" },
            { "5000_gold_pack", "$4.99" },
            { "10000_gold_pack", "$9.99" }
        };

        IStoreListener listener;

        public ProductCollection products { get; private set; }

        internal StoreStandIn(IStoreListener listener, List<ProductDefinition> definitions)
        {
            this.listener = listener;
            List<Product> all = new List<Product>();
            foreach (ProductDefinition definition in definitions)
            {
                string price;
                prices.TryGetValue(definition.id, out price);
                all.Add(new Product { definition = definition, metadata = new ProductMetadata { localizedPriceString = price ?? "" } });
            }
            products = new ProductCollection { all = all.ToArray() };
        }

        internal void Answer()
        {
            if (products.all.Length == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
            }
            else
            {
                listener.OnInitialized(this, this);
            }
        }

        public void InitiatePurchase(string productId)
        {
            Product product = System.Array.Find(products.all, p => p.definition.id == productId);
            if (product == null)
            {
                listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable);
            }
            else if (TakePayment())
            {
                listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
            }
            else
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }

        /// <summary>Whether the purchase being made is paid: only when a test asked for it.</summary>
        internal static bool TakePayment()
        {
            bool paid = PayNextPurchase;
            PayNextPurchase = false;
            return paid;
        }
    }
}
