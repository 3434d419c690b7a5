// Stands in for Unity IAP (UnityEngine.Purchasing): a store that lists the products asked for and leaves every purchase unpaid.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        SignatureInvalid,
        UserCancelled,
        PaymentDeclined,
        Unknown
    }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product, string payload);
        void InitiatePurchase(Product product);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IStoreExtension { }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
        void RegisterPurchaseDeferredListener(Action<Product> callback);
    }

    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance()
        {
            return instance;
        }
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }

        public string id { get; private set; }
        public ProductType type { get; private set; }
    }

    public class ProductMetadata
    {
        public ProductMetadata(string priceString, string title, string description, string currencyCode, decimal localizedPrice)
        {
            localizedPriceString = priceString;
            localizedTitle = title;
            localizedDescription = description;
            isoCurrencyCode = currencyCode;
            this.localizedPrice = localizedPrice;
        }

        public string localizedPriceString { get; private set; }
        public string localizedTitle { get; private set; }
        public string localizedDescription { get; private set; }
        public string isoCurrencyCode { get; private set; }
        public decimal localizedPrice { get; private set; }
    }

    public class Product
    {
        public Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
            availableToPurchase = true;
        }

        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase { get; internal set; }
        public string transactionID { get; internal set; }
        public string receipt { get; internal set; }
    }

    public class ProductCollection
    {
        readonly Product[] products;

        internal ProductCollection(Product[] products)
        {
            this.products = products;
        }

        public Product[] all { get { return products; } }

        public Product WithID(string id)
        {
            return products.FirstOrDefault(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; private set; }
    }

    public class ConfigurationBuilder
    {
        readonly List<ProductDefinition> definitions = new List<ProductDefinition>();

        /// <summary>
        /// The modules are ignored in this stub; in Unity IAP they pick the store that products
        /// come from.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public IEnumerable<ProductDefinition> products { get { return definitions; } }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            definitions.RemoveAll(p => p.id == id);
            definitions.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        // Answers a purchase: a failure reason, or null when the store takes the payment.
        // The store here takes no payments; only test code replaces this.
        public static Func<Product, PurchaseFailureReason?> PurchaseHandler = DeclinePayment;

        public static PurchaseFailureReason? DeclinePayment(Product product)
        {
            return PurchaseFailureReason.PaymentDeclined;
        }

        // Fetches the products on a later frame (waiting while there is no network, as the real
        // store keeps retrying) and then answers the listener.
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var definitions = builder.products.ToList();
            SdkCallbacks.Run(InitializeLater(listener, definitions));
        }

        static IEnumerator InitializeLater(IStoreListener listener, List<ProductDefinition> definitions)
        {
            yield return null;
            while (Application.internetReachability == NetworkReachability.NotReachable)
            {
                yield return null;
            }
            if (definitions.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                yield break;
            }
            var store = new StandInStore(listener, definitions.Select(CreateProduct).ToArray());
            listener.OnInitialized(store, store);
        }

        // Plain listing derived from the id: "com.example.coin_1200" gives the title "coin 1200"
        // and a price of 100 to 1000 yen.
        static Product CreateProduct(ProductDefinition definition)
        {
            string id = definition.id;
            string title = id.Substring(id.LastIndexOf('.') + 1).Replace('_', ' ');
            int sum = 0;
            foreach (char c in id)
            {
                sum += c;
            }
            decimal price = 100 * (1 + sum % 10);
            var metadata = new ProductMetadata("¥" + price.ToString("0"), title, title, "JPY", price);
            return new Product(definition, metadata);
        }
    }

    // The store's controller and its extensions (the Apple ones do nothing off Apple platforms).
    internal class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        readonly IStoreListener listener;
        readonly ProductCollection collection;
        readonly HashSet<Product> inFlight = new HashSet<Product>();
        readonly HashSet<Product> pending = new HashSet<Product>();
        Action<Product> deferredListener;

        internal StandInStore(IStoreListener listener, Product[] products)
        {
            this.listener = listener;
            collection = new ProductCollection(products);
        }

        public ProductCollection products { get { return collection; } }

        public void InitiatePurchase(Product product)
        {
            InitiatePurchase(product, string.Empty);
        }

        public void InitiatePurchase(Product product, string payload)
        {
            if (product == null || collection.WithID(product.definition.id) != product || !product.availableToPurchase)
            {
                SdkCallbacks.After(0f, () => listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable));
                return;
            }
            if (inFlight.Contains(product) || pending.Contains(product))
            {
                SdkCallbacks.After(0f, () => listener.OnPurchaseFailed(product, PurchaseFailureReason.ExistingPurchasePending));
                return;
            }
            inFlight.Add(product);
            Debug.Log("Purchasing: purchase of " + product.definition.id + " started");
            SdkCallbacks.After(0f, () => Answer(product));
        }

        void Answer(Product product)
        {
            inFlight.Remove(product);
            PurchaseFailureReason? failure = UnityPurchasing.PurchaseHandler(product);
            if (failure.HasValue)
            {
                Debug.Log("Purchasing: purchase of " + product.definition.id + " failed: " + failure.Value);
                listener.OnPurchaseFailed(product, failure.Value);
                return;
            }
            // The receipt's Payload holds only the product id, not a platform store receipt as in
            // Unity IAP, and the transaction id is a random GUID.
            product.transactionID = Guid.NewGuid().ToString("N");
            product.receipt = "{\"Store\":\"StandIn\",\"TransactionID\":\"" + product.transactionID
                + "\",\"Payload\":\"" + product.definition.id + "\"}";
            if (listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Pending)
            {
                pending.Add(product);
            }
        }

        /// <summary>
        /// This only forgets the product; the pending set lives in memory, so an unconfirmed
        /// purchase is never delivered again on the next Initialize, unlike Unity IAP, which
        /// redelivers unfinished transactions.
        /// </summary>
        public void ConfirmPendingPurchase(Product product)
        {
            pending.Remove(product);
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            if (this is T extension)
            {
                return extension;
            }
            // Asking for an extension this store does not implement throws here.
            throw new ArgumentException("No such store extension: " + typeof(T).Name);
        }

        public void RestoreTransactions(Action<bool> callback)
        {
            // Only consumables are sold, so there is nothing to restore.
            SdkCallbacks.After(0f, () => callback(true));
        }

        /// <summary>
        /// The callback is stored but never called, since this store defers no purchase; on Apple,
        /// Unity IAP calls it when a purchase waits for approval through Ask to Buy.
        /// </summary>
        public void RegisterPurchaseDeferredListener(Action<Product> callback)
        {
            deferredListener = callback;
        }
    }
}
