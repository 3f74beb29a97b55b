// Stand-in for Unity Purchasing (namespace UnityEngine.Purchasing), the in-app billing service:
// initialization answers with the products the builder was given, with no store prices; a purchase
// answers unpaid (PaymentDeclined) unless a test has called UnityPurchasing.ApproveNextPurchase().
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Unity's enum also has Consumable; only these two members exist here.
    /// </summary>
    public enum ProductType
    {
        NonConsumable,
        Subscription
    }

    /// <summary>
    /// Unity's also has Pending; here every result is Complete, and InitiatePurchase ignores the
    /// value ProcessPurchase returns.
    /// </summary>
    public enum PurchaseProcessingResult
    {
        Complete
    }

    /// <summary>
    /// Empty here, unlike Unity's; Initialize always answers OnInitialized, so nothing here calls
    /// OnInitializeFailed.
    /// </summary>
    public enum InitializationFailureReason
    {
    }

    /// <summary>
    /// Unity has many more reasons; here the only failure is a purchase the test hook did not
    /// approve.
    /// </summary>
    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }

    public class AppleAppStore
    {
        public const string Name = "AppleAppStore";
    }

    public class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        private static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance()
        {
            return instance;
        }
    }

    /// <summary>Store-specific product ids: id -> the stores using it.</summary>
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly Dictionary<string, string> storeToId = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores)
                storeToId[store] = id;
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return storeToId.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class ProductDefinition
    {
        public string id { get; }
        public string storeSpecificId { get; }

        internal ProductDefinition(string id, string storeSpecificId)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
        }
    }

    public class ProductMetadata
    {
        public string localizedTitle { get; } = string.Empty;
        public string localizedDescription { get; } = string.Empty;
        public decimal localizedPrice { get; } = 0m;
        /// <summary>
        /// Null here, while the other texts are empty; Unity fills it with the store's formatted
        /// price.
        /// </summary>
        public string localizedPriceString { get; }
        public string isoCurrencyCode { get; } = string.Empty;
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; } = new ProductMetadata();
        public bool availableToPurchase { get; } = true;
        public string transactionID { get; internal set; }
        public string receipt { get; internal set; }

        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
        }
    }

    public class ProductCollection
    {
        public Product[] all { get; }

        internal ProductCollection(Product[] products)
        {
            all = products;
        }

        /// <summary>The product with that id, or null.</summary>
        public Product WithID(string id)
        {
            return all.FirstOrDefault(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }

        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            // Both module arguments are ignored here; Unity's builder takes its store
            // configuration from them.
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            // The product type is dropped and the store-specific id is the id itself; Unity's
            // product definition keeps the type.
            products.Add(new ProductDefinition(id, id));
            return this;
        }

        /// <summary>No store here is Apple's or Google's, so the store-specific id is the id.</summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            return AddProduct(id, type);
        }
    }

    public interface IExtensionProvider
    {
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public class UnityPurchasing
    {
        private static bool approveNextPurchase;
        private static int transactions;

        /// <summary>Answers listener.OnInitialized at once with the builder's products.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var products = builder.products.Select(d => new Product(d)).ToArray();
            Console.Error.WriteLine("[Purchasing] initialized with " + products.Length + " products: "
                + string.Join(", ", products.Select(p => p.definition.id)));
            listener.OnInitialized(new StoreController(listener, new ProductCollection(products)), new ExtensionProvider());
        }

        /// <summary>Test hook, not Unity API: the next purchase is paid and goes through
        /// listener.ProcessPurchase instead of failing.</summary>
        public static void ApproveNextPurchase()
        {
            approveNextPurchase = true;
        }

        private class ExtensionProvider : IExtensionProvider
        {
        }

        private class StoreController : IStoreController
        {
            private readonly IStoreListener listener;

            public ProductCollection products { get; }

            public StoreController(IStoreListener listener, ProductCollection products)
            {
                this.listener = listener;
                this.products = products;
            }

            public void InitiatePurchase(Product product)
            {
                if (!approveNextPurchase)
                {
                    Console.Error.WriteLine("[Purchasing] purchase of '" + product.definition.id + "': unpaid (PaymentDeclined)");
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                approveNextPurchase = false;
                // The counter is static, so ids run test-transaction-1, test-transaction-2 and so
                // on across every controller, where a store would give its own transaction ids.
                transactions++;
                product.transactionID = "test-transaction-" + transactions;
                product.receipt = string.Empty;
                Console.Error.WriteLine("[Purchasing] purchase of '" + product.definition.id + "': approved by the test hook");
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
        }
    }
}
