// Stand-in for Unity IAP (UnityEngine.Purchasing): products and the codeless IAP button. A billing stand-in:
// every purchase answers unpaid unless a test sets IAPButtonStoreManager.TestPays.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Purchasing
{
    public enum PurchaseFailureReason { PurchasingUnavailable, DuplicateTransaction }

    public class ProductDefinition
    {
        public string id { get; }
        public ProductDefinition(string id) { this.id = id; }
    }

    public class ProductMetadata
    {
        public decimal localizedPrice { get; }
        public string isoCurrencyCode { get; }
        public ProductMetadata(decimal price, string currency) { localizedPrice = price; isoCurrencyCode = currency; }
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }

        // Stand-in only: the store's answer for a product id.
        public Product(string id, decimal price, string currency)
        {
            definition = new ProductDefinition(id);
            metadata = new ProductMetadata(price, currency);
        }
    }

    public class IAPButton : MonoBehaviour
    {
        [Serializable] public class OnPurchaseCompletedEvent : UnityEvent<Product> { }
        [Serializable] public class OnPurchaseFailedEvent : UnityEvent<Product, PurchaseFailureReason> { }

        public string productId;
        public OnPurchaseCompletedEvent onPurchaseComplete = new OnPurchaseCompletedEvent();
        public OnPurchaseFailedEvent onPurchaseFailed = new OnPurchaseFailedEvent();

        // Stand-in only: what a tap on the button does.
        public void Buy()
        {
            Product product = IAPButtonStoreManager.Instance.GetProduct(productId);
            if (IAPButtonStoreManager.TestPays)
                onPurchaseComplete.Invoke(product);
            else
                onPurchaseFailed.Invoke(product, PurchaseFailureReason.PurchasingUnavailable);
        }

        public class IAPButtonStoreManager
        {
            static IAPButtonStoreManager instance;
            public static IAPButtonStoreManager Instance => instance ??= new IAPButtonStoreManager();

            // Stand-in only: a test's switch that makes the store pay; prices the host sets (else 0.99 USD).
            public static bool TestPays;
            public static readonly Dictionary<string, Product> Catalog = new Dictionary<string, Product>();

            static IAPButtonStoreManager()
            {
                Engine.Resetting += () => { TestPays = false; Catalog.Clear(); };
            }

            public Product GetProduct(string productID) =>
                Catalog.TryGetValue(productID, out Product p) ? p : new Product(productID, 0.99m, "USD");
        }
    }
}
