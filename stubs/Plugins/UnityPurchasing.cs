// Stand-in for Unity IAP (Unity Purchasing), the billing: plain, it answers every purchase unpaid (OnPurchaseFailed).
// Initialize answers at once with OnInitialized; each product's price string comes from the store's price list below
// ("$0.99" for others); restoring answers true and restores nothing. Only a test may make it pay:
// StoreStandIn.PayNextPurchase = true makes the next purchase pay (ProcessPurchase), once; Engine.OnReset clears it.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    // Not Unity: the switch that only tests set.
    public static class StoreStandIn
    {
        public static bool PayNextPurchase;

        static StoreStandIn()
        {
            Engine.OnReset += () => PayNextPurchase = false;
        }

        internal static bool TakePayment()
        {
            bool tPaid = PayNextPurchase;
            PayNextPurchase = false;
            return tPaid;
        }

        internal static void Print(string pText)
        {
            if (!Debug.Quiet)
            {
                Console.WriteLine("[Store] " + pText);
            }
        }
    }

    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        SignatureInvalid,
        UserCancelled,
        PaymentDeclined,
        DuplicateTransaction,
        Unknown
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    /// <summary>
    /// Unity's controller also has ConfirmPendingPurchase and FetchAdditionalProducts, which this
    /// interface lacks.
    /// </summary>
    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public interface IStoreExtension
    {
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            definitions.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id { get; private set; }
        public ProductType type { get; private set; }

        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }
    }

    /// <summary>
    /// Holds only the price string; Unity's metadata also has localizedPrice, isoCurrencyCode,
    /// localizedTitle and localizedDescription.
    /// </summary>
    public class ProductMetadata
    {
        public string localizedPriceString { get; private set; }

        public ProductMetadata(string priceString)
        {
            localizedPriceString = priceString;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }

        internal Product(ProductDefinition pDefinition, string pPrice)
        {
            definition = pDefinition;
            metadata = new ProductMetadata(pPrice);
        }
    }

    public class ProductCollection
    {
        private readonly List<Product> _products;

        internal ProductCollection(List<Product> pProducts)
        {
            _products = pProducts;
        }

        public Product WithID(string id)
        {
            return _products.Find(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        internal PurchaseEventArgs(Product pProduct)
        {
            purchasedProduct = pProduct;
        }
    }

    public static class UnityPurchasing
    {
        // The store console's prices of the game's products.
        private static readonly Dictionary<string, string> sPrices = new Dictionary<string, string>
        {
            { "premium_live", "$4.99" },
            { "premium_idle", "$3.99" },
            { "starter_pack", "$2.99" },
            { "megacoins_1", "$0.99" },
            { "megacoins_2", "$1.99" },
            { "megacoins_3", "$4.99" },
            { "megacoins_4", "$9.99" },
            { "megacoins_5", "$24.99" },
            { "megacoins_6", "$49.99" }
        };

        /// <summary>
        /// OnInitializeFailed is never called. A builder with no products still initialises here,
        /// where Unity fails with NoProductsAvailable when the store has none of the products.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            List<Product> tProducts = new List<Product>();
            foreach (ProductDefinition tDefinition in builder.definitions)
            {
                string tPrice;
                tProducts.Add(new Product(tDefinition, sPrices.TryGetValue(tDefinition.id, out tPrice) ? tPrice : "$0.99"));
            }
            StoreStandIn.Print("initialised, " + tProducts.Count + " products");
            StoreController tController = new StoreController(listener, new ProductCollection(tProducts));
            listener.OnInitialized(tController, tController);
        }

        private class StoreController : IStoreController, IExtensionProvider, IAppleExtensions
        {
            private readonly IStoreListener _listener;

            public ProductCollection products { get; private set; }

            public StoreController(IStoreListener pListener, ProductCollection pProducts)
            {
                _listener = pListener;
                products = pProducts;
            }

            public void InitiatePurchase(string productId)
            {
                Product tProduct = products.WithID(productId);
                if (tProduct == null)
                {
                    StoreStandIn.Print("purchase " + productId + ": unknown product");
                    _listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable);
                }
                else if (StoreStandIn.TakePayment())
                {
                    StoreStandIn.Print("purchase " + productId + ": paid (test)");
                    // The PurchaseProcessingResult that ProcessPurchase returns is not used, so
                    // Pending ends the purchase just as Complete does. Unity keeps a Pending
                    // purchase open and hands it back until ConfirmPendingPurchase is called.
                    _listener.ProcessPurchase(new PurchaseEventArgs(tProduct));
                }
                else
                {
                    StoreStandIn.Print("purchase " + productId + ": not paid");
                    _listener.OnPurchaseFailed(tProduct, PurchaseFailureReason.PaymentDeclined);
                }
            }

            public T GetExtension<T>() where T : IStoreExtension
            {
                return (T)(object)this;
            }

            public void RestoreTransactions(Action<bool> callback)
            {
                StoreStandIn.Print("restore: nothing to restore");
                if (callback != null)
                {
                    callback(true);
                }
            }
        }
    }
}
