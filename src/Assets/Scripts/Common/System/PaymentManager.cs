using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

// The bridge between PaymentSystem and the platform store (Unity IAP): it asks the store for the shop's
// products, starts a purchase with the server's order as payload, hands the store's answer to PaymentSystem
// (which has the server check the receipt) and confirms the purchase once the server has credited it.
public class PaymentManager : MonoBehaviour, IStoreListener
{
    private static PaymentManager mInstance;

    public static PaymentManager Ins
    {
        get { return mInstance; }
    }

    // the store's products by product id, once the store is initialised
    public Dictionary<string, Product> m_products = new Dictionary<string, Product>();

    private IStoreController m_store_controller;
    private Action<bool> on_initialized;

    void Awake()
    {
        mInstance = this;
    }

    public bool IsInitialized
    {
        get { return m_store_controller != null; }
    }

    public void InitializePurchasing(List<string> product_ids, Action<bool> callback)
    {
        on_initialized = callback;
        if (IsInitialized)
        {
            Initialized(true);
            return;
        }
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (string id in product_ids)
        {
            builder.AddProduct(id, ProductType.Consumable);
        }
        UnityPurchasing.Initialize(this, builder);
    }

    void Initialized(bool success)
    {
        if (on_initialized != null)
        {
            on_initialized(success);
        }
    }

    public void PurchaseByProductID(string product_id, string payload)
    {
        if (!IsInitialized)
        {
            Debug.LogWarning("PaymentManager: the store is not initialised, cannot buy " + product_id);
            return;
        }
        Product product = m_store_controller.products.WithID(product_id);
        if (product == null || !product.availableToPurchase)
        {
            Debug.LogWarning("PaymentManager: product not available " + product_id);
            return;
        }
        m_store_controller.InitiatePurchase(product, payload);
    }

    // the server has credited the purchase: the store may close it
    public void ConfirmPendingPurchase(string product_id)
    {
        Product product;
        if (IsInitialized && m_products.TryGetValue(product_id, out product))
        {
            m_store_controller.ConfirmPendingPurchase(product);
        }
    }

    // ---- IStoreListener ----

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_store_controller = controller;
        m_products.Clear();
        foreach (Product product in controller.products.all)
        {
            m_products[product.definition.id] = product;
        }
        Initialized(true);
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.LogWarning("PaymentManager: store initialisation failed " + error);
        Initialized(false);
    }

    // pending until the server has checked the receipt (SCPayProduct confirms it)
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        PaymentSystem.Instance.OnUserPurchaseSuccess(e.purchasedProduct);
        return PurchaseProcessingResult.Pending;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        Debug.Log("PaymentManager: purchase failed " + (product != null ? product.definition.id : string.Empty) + " " + reason);
        PaymentSystem.Instance.OnUserPurchaseFailed(product, reason);
    }
}
