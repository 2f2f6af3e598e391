/*
 * Shows one shop entry and routes its purchase. Init fills name, description and icon from a
 * ShopDefine and hides the entry if its purchase limit is reached. It then picks the price: worker
 * goods take it from ItemSystem, and other goods take it from the config. Init also subscribes to
 * PlayerSystem's purchase event, and OnDestroy removes that handler. priceType and priceValue are
 * public so ShopGoodsDiscount and ShopGoodsInfo can read the price this entry settled on. A click
 * either starts a real-money payment directly or hands the entry to the BuyAction callback.
 */
using System;
using DG.Tweening;
using Zalsatra;
using SprotoType;
using table;
using UnityEngine;
using UnityEngine.UI;
public class ShopGoods : MonoBehaviour
{
    public Text NameText;
    public Image Icon;
    public Text InfoText;
    public Image CostTypeAfter;
    public Text CostValueAfter;
    public Button BuyButton;

    public ShopDefine goodsDefine;
    [HideInInspector]
    public int priceValue = 0;
    [HideInInspector]
    public int priceType = 0; // 道具类型

    /// <summary>
    /// PriceType 4 selects the real-money display. There the shown price comes from PaymentSystem
    /// by ProductId rather than from priceValue.
    /// </summary>
    bool useRMB { get { return goodsDefine.PriceType == 4; } }

    void Awake()
    {
        BuyButton.onClick.AddListener(OnClickBuy);
    }

    void OnDestroy()
    {
        PlayerSystem.Instance.on_goods_purched -= OnGoodsPurched;
    }

    Action<ShopGoods> BuyAction;

    public virtual void Init(ShopDefine goodsDefine, Action<ShopGoods> BuyAction)
    {
        this.BuyAction = BuyAction;

        this.goodsDefine = goodsDefine;
        NameText.text = UILocalize.Get(goodsDefine.Name);
        InfoText.text = UILocalize.Get(goodsDefine.Desc);
        Icon.sprite = UIManager.GetSprite(goodsDefine.Icon); // 设置图标

        // A sold-out entry returns here hidden, with no price set and no purchase handler
        // subscribed.
        if (!CheckBuyLimit()) return;

        if (goodsDefine.GoodsType == GoodsType.WorkerGoods)
        {
            ItemModel workerPrice = ItemSystem.Instance.GetWorkerPrice();
            priceType = workerPrice.m_id;
            priceValue = workerPrice.m_count;
        }
        else
        {
            priceType = goodsDefine.PriceType;
            priceValue = goodsDefine.PriceValue;
        }

        RefreshPrice(priceType, priceValue);

        // Removing before adding keeps exactly one handler when Init runs again on the same entry.
        PlayerSystem.Instance.on_goods_purched -= OnGoodsPurched;
        PlayerSystem.Instance.on_goods_purched += OnGoodsPurched;
    }

    void RefreshPrice(int priceType, int priceValue)
    {
        // Storing the values here keeps the public fields in step with what is displayed, because
        // OnGoodsPurched calls this with a freshly read worker price.
        this.priceType = priceType;
        this.priceValue = priceValue;

        if (useRMB)
        {
            if (CostTypeAfter != null) CostTypeAfter.gameObject.SetActive(false);
            CostValueAfter.text = PaymentSystem.Instance.GetLocalPriceByProducId(goodsDefine.ProductId); // 本地化货币显示
        }
        else
        {
            ItemDefine type = ResManager.Config.GetItemByid(priceType); // 先拿到道具类型
            if (CostTypeAfter != null)
            {
                CostTypeAfter.gameObject.SetActive(true);
                CostTypeAfter.sprite = UIManager.GetSprite(type.Icon); // 道具Icon
            }
            CostValueAfter.text = priceValue.ToString(); // 道具价格
        }
    }

    void OnClickBuy()
    {
        // ShowGroup 3 goes straight to PaymentSystem with OnPayed as the callback. Every other
        // group defers to BuyAction, which ShopGroup sets to ShopController.BuyGoods.
        if (goodsDefine.ShowGroup == 3)
        {
            if (PaymentSystem.Instance.m_can_purchase)
            {
                PaymentSystem.Instance.Pay(goodsDefine.ProductId, OnPayed);
            }
            else
            {
                UIManager.Instance.Tips.TipsRed("暂时不能支付");
            }
        }
        else
        {
            if (BuyAction != null) BuyAction(this);
        }
    }

    bool CheckBuyLimit()
    {
        // A LimitCount of 0 or less means no limit. For example, LimitCount 1 with one recorded
        // purchase hides the entry.
        if (goodsDefine.LimitCount > 0 && PlayerSystem.Instance.GetPurchasedCount(goodsDefine.id) >= goodsDefine.LimitCount)
        {
            gameObject.SetActive(false);
            // Sold-out worker goods also hide the shop's WorkerBar.
            if (goodsDefine.GoodsType == GoodsType.WorkerGoods)
            {
                UIManager.GetUI<ShopController>(UIPanel.Shop).WorkerBar.SetActive(false);
            }
            return false;
        }
        return true;
    }

    void OnGoodsPurched(int goodsID)
    {
        // Only purchases of this entry's goods id matter; others are ignored.
        if (goodsDefine.id != goodsID) return;

        if (!CheckBuyLimit()) return;

        // Only worker goods re-read their price after a purchase; other goods keep the config
        // price.
        if (goodsDefine.GoodsType == GoodsType.WorkerGoods)
        {
            ItemModel workerPrice = ItemSystem.Instance.GetWorkerPrice();
            RefreshPrice(workerPrice.m_id, workerPrice.m_count);
        }
    }

    //请求rmb支付 返回{道具 或 宝箱}
    public void OnPayed(PayProduct.response msg)
    {
        // A non-zero response code returns without any feedback.
        if (msg.code != 0)
        {
            return;
        }

        // Reuses any ChestHelper already on this object and hands it the items and chests from the
        // response. It then applies the items that are not in chests and opens the chests.
        ChestHelper ch = gameObject.AddMissingComponent<ChestHelper>();
        ch.SetItems(Common.ConvertToItemModels(msg.items), Common.ConverToChestList(msg.chests));
        ch.UseNotInChestItems();
        ch.OpenChest(true, null);
    }
}
