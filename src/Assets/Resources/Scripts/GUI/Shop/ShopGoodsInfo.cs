/*
 * Confirmation popup for a ShopGoods entry. Init copies the entry's name, icon and description,
 * and shows an item tips view instead of the description for ShowGroup 2 goods. It shows the price
 * the entry already settled on in its priceType and priceValue fields. Confirm either starts a
 * real-money payment or, after checking that the player holds enough of the price item, sends a
 * buy request by the cached goods id; Cancel only hides the popup.
 */
using System;
using Zalsatra;
using SprotoType;
using table;
using UnityEngine;
using UnityEngine.UI;

public class ShopGoodsInfo : MonoBehaviour
{
    public Text GoodsInfoName;
    public Image GoodsInfoIcon;
    public Button GoodsInfoCancelButton;
    public Button GoodsInfoConfirmButton;
    public Image GoodsInfoPriceType;
    public Text GoodsInfoPriceValue;
    public Text GoodsDesc;

    public ItemIconTips ItemIconTips;

    int goodsID;
    ShopGoods shopGoods;

    /// <summary>
    /// Same real-money test as ShopGoods: price type 4 in the config.
    /// </summary>
    bool useRMB { get { return shopGoods.goodsDefine.PriceType == 4; } }

    void Awake()
    {
        GoodsInfoCancelButton.onClick.AddListener(() => gameObject.SetActive(false));
        GoodsInfoConfirmButton.onClick.AddListener(OnclickBuy);
    }
    public void Init(ShopGoods shopGoods)
    {
        ShopDefine goods = shopGoods.goodsDefine;
        this.shopGoods = shopGoods;

        goodsID = goods.id; // 缓存商品ID
        GoodsInfoName.text = UILocalize.Get(goods.Name);
        GoodsInfoIcon.sprite = UIManager.GetSprite(goods.Icon);
        GoodsDesc.text = UILocalize.Get(goods.Desc);

        GoodsDesc.gameObject.SetActive(true);
        ItemIconTips.gameObject.SetActive(false);

        // Items[0] must exist here; only the first item is shown, with count 1.
        if (shopGoods.goodsDefine.ShowGroup == 2) // 组装包
        {
            GoodsDesc.gameObject.SetActive(false);
            ItemIconTips.gameObject.SetActive(true);
            ItemIconTips.UpdateTips(shopGoods.goodsDefine.Items[0], 1);
        }

        // The lookup runs before the branch, but only the item-price branch uses it.
        var priceType = ResManager.Config.GetItemByid(shopGoods.priceType); // 先拿到道具类型
        if (useRMB)
        {
            GoodsInfoPriceType.gameObject.SetActive(false);
            string localpriceStr = PaymentSystem.Instance.GetLocalPriceByProducId(shopGoods.goodsDefine.ProductId); // 本地化货币显示
            GoodsInfoPriceValue.text = localpriceStr.ToString();
        }
        else
        {
            GoodsInfoPriceType.gameObject.SetActive(true);
            GoodsInfoPriceType.sprite = UIManager.GetSprite(priceType.Icon); // 道具Icon
            GoodsInfoPriceValue.text = shopGoods.priceValue.ToString(); // 道具价格
        }
    }
    void OnclickBuy()
    {
        // The popup closes whether or not payment could start.
        if (useRMB)
        {
            if (PaymentSystem.Instance.m_can_purchase)
            {
                PaymentSystem.Instance.Pay(shopGoods.goodsDefine.ProductId, OnPayed);
            }
            else
            {
                UIManager.Instance.Tips.TipsRed("暂时不能支付");
            }
            gameObject.SetActive(false);
        }
        else
        {
            if (!ItemSystem.Instance.EnoughItem(shopGoods.priceType, shopGoods.priceValue))
            {
                // A shortage of price type 1 opens a two-button window whose confirm opens the
                // Shop panel with argument 3, and also closes this popup.
                if (shopGoods.priceType == 1) // 缺少金币弹窗提示
                {
                    var data = new XTable();
                    data["type"] = 1;
                    data["info"] = "Common_Need_Crystal";
                    data["ok"] = new Action(() =>
                    {
                        UIManager.Open(UIPanel.Shop, 3);
                    });
                    UIManager.Open(UIPanel.WinTwoButton, data);

                    gameObject.SetActive(false);
                    return;
                }

                // Any other shortage leaves the popup open and shows a red tip.
                UIManager.Instance.Tips.TipsRed(UILocalize.Get("Buy_Error_Code_1"));
                return;
            }

            // goodsID is set in Init, so Init must run before Confirm.
            ItemSystem.Instance.CSBuyGoods(goodsID);
            gameObject.SetActive(false);
        }

    }

    //请求rmb支付 返回{道具 或 宝箱}
    public void OnPayed(PayProduct.response msg)
    {
        // Same handling as ShopGoods.OnPayed: a non-zero code is dropped; otherwise the response
        // items and chests go through a ChestHelper on this object.
        if (msg.code != 0)
        {
            return;
        }

        ChestHelper ch = gameObject.AddMissingComponent<ChestHelper>();
        ch.SetItems(Common.ConvertToItemModels(msg.items), Common.ConverToChestList(msg.chests));
        ch.UseNotInChestItems();
        ch.OpenChest(true, null);
    }
}
