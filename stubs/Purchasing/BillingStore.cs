// Stand-in for Unity IAP's store controller: no billing service here, so a purchase ends in OnPurchaseFailed; only TestStore (a test's own call) can approve one.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    internal class BillingStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        private readonly IStoreListener listener;
        private readonly ProductCollection collection = new ProductCollection();
        private readonly HashSet<string> pending = new HashSet<string>();
        private int transactions;

        internal BillingStore(IStoreListener listener, List<ProductDefinition> definitions)
        {
            this.listener = listener;
            foreach (ProductDefinition d in definitions)
            {
                // no store answered with prices, so the metadata is empty
                Product p = new Product(d, new ProductMetadata(string.Empty, string.Empty, string.Empty, string.Empty, 0));
                p.availableToPurchase = true;
                collection.Add(p);
            }
        }

        internal void Initialized()
        {
            if (collection.all.Length == 0)
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
            else
                listener.OnInitialized(this, this);
        }

        public ProductCollection products
        {
            get { return collection; }
        }

        public void InitiatePurchase(Product product, string payload)
        {
            // Unity IAP's PurchasingManager only logs a null product and makes no callback; this
            // stub reports ProductUnavailable, with the null product as its argument.
            if (product == null || collection.WithID(product.definition.id) != product)
            {
                Debug.LogWarning("Unity IAP: unknown product");
                PurchasingCallbacks.Post(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable));
                return;
            }
            string id = product.definition.id;
            if (pending.Contains(id))
            {
                PurchasingCallbacks.Post(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.ExistingPurchasePending));
                return;
            }
            if (!TestStore.TakeApproval(id))
            {
                PurchasingCallbacks.Post(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.PurchasingUnavailable));
                return;
            }
            transactions++;
            product.transactionID = "test." + id + "." + transactions;
            // In a Unity IAP receipt, Payload holds the store's own receipt; here it is the
            // caller's payload string, escaped for JSON.
            product.receipt = "{\"Store\":\"TestStore\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":\"" + (payload ?? string.Empty).Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"}";
            pending.Add(id);
            PurchasingCallbacks.Post(() =>
            {
                if (listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Complete)
                    pending.Remove(id);
            });
        }

        public void InitiatePurchase(string productId, string payload)
        {
            Product p = collection.WithID(productId);
            if (p == null)
            {
                Debug.LogWarning("Unity IAP: unknown product " + productId);
                // Unity IAP only logs an unknown id; this stub also reports a failure, on a new
                // Consumable product made for that id.
                PurchasingCallbacks.Post(() => listener.OnPurchaseFailed(new Product(new ProductDefinition(productId, ProductType.Consumable), null), PurchaseFailureReason.ProductUnavailable));
                return;
            }
            InitiatePurchase(p, payload);
        }

        public void InitiatePurchase(Product product)
        {
            InitiatePurchase(product, string.Empty);
        }

        public void InitiatePurchase(string productId)
        {
            InitiatePurchase(productId, string.Empty);
        }

        public void ConfirmPendingPurchase(Product product)
        {
            if (product != null)
                pending.Remove(product.definition.id);
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            if (this is T)
                return (T)(object)this;
            return default(T);
        }

        // nothing was ever bought through a store here, and the store cannot be reached
        public void RestoreTransactions(Action<bool> callback)
        {
            if (callback != null)
                PurchasingCallbacks.Post(() => callback(false));
        }
    }
}
