/*
 * Runs in-app purchases in three steps. The server creates an order (prepay), the store purchase
 * runs with the server's payload, and the store receipt goes back to the server, after which the
 * pending store transaction is confirmed. Store products are registered once the player is loaded,
 * taken from shop entries whose PriceType is RMB. When Setting.PaymentInvalid is set, the store is
 * bypassed and an empty receipt is sent straight to the server. Only one order is tracked at a
 * time, through m_pre_pay_product_id and on_payCallback.
 */
using System;
using System.Collections.Generic;
using Zalsatra;
using SprotoType;
using table;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Events;

public class PaymentSystem : MonoBehaviour
{
    public static PaymentSystem Instance;

    /// <summary>
    /// Result of store initialization; stays false until the callback reports success.
    /// </summary>
    public bool m_can_purchase;

    /// <summary>
    /// Replaced by each Pay call and never cleared, so it also runs for later replies until the
    /// next Pay.
    /// </summary>
    private Action<global::SprotoType.PayProduct.response> on_payCallback;

    /// <summary>
    /// Set when the order request is sent and read when its reply arrives; a second Pay before that
    /// reply overwrites it.
    /// </summary>
    private string m_pre_pay_product_id;

    public void Awake()
    {
        Instance = this;
        PlayerSystem.Instance.m_on_player_loaded.AddListener(OnPlayerLoad);
    }

    void OnPlayerLoad()
    {
        InitPayment();
    }

    void InitPayment()
    {
        List<string> product_ids = new List<string>();
        
        foreach (var item in ResManager.Config.Shop)
        {
            if (item.PriceType == (int)ShopDefine.type.RMB)
            {
                product_ids.Add(item.ProductId);
            }
        }
        PaymentManager.Ins.InitializePurchasing(product_ids, success =>
        {
            m_can_purchase = success;
        });
    }



    /// <summary>
    /// Returns an empty string, with a warning, for products the store has not loaded, for example
    /// before initialization finishes.
    /// </summary>
    public string GetLocalPriceByProducId(string product_id)
    {
        if (!PaymentManager.Ins.m_products.ContainsKey(product_id))
        {
            Debug.LogWarning(string.Format("invalid product_id:{0}", product_id));
            return string.Empty;
        }
        return PaymentManager.Ins.m_products[product_id].metadata.localizedPriceString;
    }

    public void Pay(string product_id, Action<global::SprotoType.PayProduct.response> payCallback = null)
    {
        on_payCallback = payCallback;

        CSCreatePayOrder(product_id);
    }

    void CSCreatePayOrder(string product_id)
    {
        CreatePayOrder.request request = new CreatePayOrder.request();
        request.product_id = product_id;
        NetManager.Instance.SendToServer(request, (int)SprotoRpc.RPC_Request.prepay);

        m_pre_pay_product_id = product_id;
    }

    public void SCCreatePayOrder(Sproto.SprotoTypeBase body)
    {
        // The product id comes from the stored field, not from this reply; only the payload is
        // read from it.
        var response = (CreatePayOrder.response)body;
        if (Setting.PaymentInvalid)
        {
            global::SprotoType.PayProduct.request request = new global::SprotoType.PayProduct.request();
            request.product_id = m_pre_pay_product_id;
            request.receipt = string.Empty;
            NetManager.Instance.SendToServer(request,(int)SprotoRpc.RPC_Request.paypoduct);

        }
        else
        {
            PayProduct(m_pre_pay_product_id, response.payload);
        }
    }

    void PayProduct(string product_id, string payLoad)
    {
        PaymentManager.Ins.PurchaseByProductID(product_id, payLoad);
    }

    /// <summary>
    /// Forwards the purchased product's id and receipt to the server; the store transaction stays
    /// pending until SCPayProduct confirms it.
    /// </summary>
    public void OnUserPurchaseSuccess(Product p)
    {
        CSPayProduct(p);
    }

    /// <summary>
    /// Shows a one-button dialog with the failure reason. No server call is made, so on_payCallback
    /// is not invoked.
    /// </summary>
    public void OnUserPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        UIManager.Open(UIPanel.WinOneButton, UILocalize.Get("Shop_FailurePayment", failureReason));
    }

    void CSPayProduct(Product p)
    {
        global::SprotoType.PayProduct.request request = new global::SprotoType.PayProduct.request();
        request.product_id = p.definition.id;
        request.receipt = p.receipt;
        NetManager.Instance.SendToServer(request, (int)SprotoRpc.RPC_Request.paypoduct);
    }

    public void SCPayProduct(Sproto.SprotoTypeBase body)
    {
        global::SprotoType.PayProduct.response response = (global::SprotoType.PayProduct.response)body;
        if (response.code == 0)
        {
            // With PaymentInvalid set there is no store transaction, so nothing is confirmed.
            if (!Setting.PaymentInvalid)
            {
                PaymentManager.Ins.ConfirmPendingPurchase(response.product_id);
            }
            //buysucceed
        }
        else if (response.code == 1)
        {
            //已处理单
        }
        else if (response.code == 2 || response.code == -1 || response.code == -2)
        {
            //拉起失败提示
            UIManager.Open(UIPanel.WinOneButton, UILocalize.Get("Shop_ContactPayment"));
        }
        // Called for every response code, including failures and codes that show no UI.
        if (on_payCallback != null)
        {
            on_payCallback(response);
        }
    }
}
