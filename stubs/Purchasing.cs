// Stand-in for UnityEngine.Purchasing (Unity IAP billing). There is no store here: initializing
// succeeds at once with the builder's products and no prices; a purchase answers unpaid
// (OnPurchaseFailed) unless a test has set UnityPurchasing.pays, then it is processed as paid.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }
    public enum InitializationFailureReason { }
    public enum PurchaseFailureReason { PaymentDeclined }
    public enum PurchaseProcessingResult { Complete }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public interface IExtensionProvider { }

    public class ProductDefinition
    {
        public string id { get; }
        public ProductDefinition(string id) { this.id = id; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; } = "";
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; } = new ProductMetadata();
        public Product(ProductDefinition definition) { this.definition = definition; }
    }

    public class ProductCollection
    {
        readonly Product[] all;
        public ProductCollection(Product[] all) { this.all = all; }
        public Product WithID(string id) { return System.Array.Find(all, p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
        public PurchaseEventArgs(Product product) { purchasedProduct = product; }
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            // The product type is dropped, so consumable and non-consumable products behave alike
            // here, whereas Unity IAP keeps the type in the product's definition.
            products.Add(new ProductDefinition(id));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>Not Unity's: the stand-in's switch, off by default; when a test turns it on, purchases are paid.</summary>
        public static bool pays;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var products = builder.products.ConvertAll(d => new Product(d)).ToArray();
            var store = new Store(listener, new ProductCollection(products));
            listener.OnInitialized(store, store);
        }

        class Store : IStoreController, IExtensionProvider
        {
            readonly IStoreListener listener;
            public ProductCollection products { get; }

            public Store(IStoreListener listener, ProductCollection products) { this.listener = listener; this.products = products; }

            public void InitiatePurchase(string productId)
            {
                Product product = products.WithID(productId);
                Debug.Log("store: purchase " + product.definition.id + (pays ? " paid" : " unpaid"));
                // The result of ProcessPurchase is ignored here; in Unity IAP a Pending result
                // leaves the purchase to be delivered again later.
                if (pays) listener.ProcessPurchase(new PurchaseEventArgs(product));
                else listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }
    }
}
