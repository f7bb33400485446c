// Stand-in for Unity IAP (UnityEngine.Purchasing), the billing: the product record and the codeless
// IAPButton that a buy button carries. The store behind it answers unpaid: every purchase fails with
// PaymentDeclined. Only a test sets StandInStore.Paid, and then a purchase completes with a made-up receipt.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.Purchasing
{
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public class ProductDefinition
    {
        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
        public ProductDefinition(string id, string storeSpecificId) { this.id = id; this.storeSpecificId = storeSpecificId; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; } = "";
        public string localizedTitle { get; internal set; } = "";
        public string localizedDescription { get; internal set; } = "";
        public string isoCurrencyCode { get; internal set; } = "";
        public decimal localizedPrice { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
        public bool availableToPurchase { get; internal set; }
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
    }

    // Test switch: false (unpaid) unless a test sets it.
    public static class StandInStore
    {
        public static bool Paid;
    }

    public class IAPButton : MonoBehaviour
    {
        public class OnPurchaseCompletedEvent : UnityEvent<Product> { }

        // Unity's is a UnityEvent<Product, PurchaseFailureReason>.
        public class OnPurchaseFailedEvent
        {
            readonly List<Action<Product, PurchaseFailureReason>> listeners = new List<Action<Product, PurchaseFailureReason>>();
            public void AddListener(Action<Product, PurchaseFailureReason> call) { listeners.Add(call); }
            public void Invoke(Product product, PurchaseFailureReason reason) { foreach (var a in listeners.ToArray()) a(product, reason); }
        }

        public string productId;
        public OnPurchaseCompletedEvent onPurchaseComplete = new OnPurchaseCompletedEvent();
        public OnPurchaseFailedEvent onPurchaseFailed = new OnPurchaseFailedEvent();

        void Start()
        {
            Button button = GetComponent<Button>();
            if (button != null) button.onClick.AddListener(PurchaseProduct);
        }

        public void PurchaseProduct()
        {
            // Unlike Unity IAP, whose button takes the product and its metadata from the store's
            // catalog, each press here makes a new product whose title is productId, whose price
            // strings are empty and whose price is zero.
            var product = new Product {
                definition = new ProductDefinition(productId, productId),
                metadata = new ProductMetadata { localizedTitle = productId },
                availableToPurchase = true
            };
            if (!StandInStore.Paid)
            {
                onPurchaseFailed.Invoke(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            product.transactionID = Guid.NewGuid().ToString("N");
            product.receipt = "{\"Store\":\"StandInStore\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":\"" + productId + "\"}";
            onPurchaseComplete.Invoke(product);
        }
    }
}
