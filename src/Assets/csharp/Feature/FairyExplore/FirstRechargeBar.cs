/*
 * Shows one first-recharge shop offer and lets the player buy it. Init fills the name, reward
 * icons and local price from a ShopDefine, and the buy button starts a store payment through
 * PaymentSystem. A response with code 0 reaches OnPayed, which records the offer on the player,
 * hides the main panel's gift button, opens the rewards through a ChestHelper and calls the owning
 * FirstRecharge. OnClickBuy and OnPayed read goodsDefine and firstRecharge, so Init must run
 * before any click.
 */
using System.Collections.Generic;
using System.Linq;
using SprotoType;
using table;
using UnityEngine;
using UnityEngine.UI;
using Zalsatra;

public class FirstRechargeBar : MonoBehaviour
{
    public Text Name;
    public Transform ItemParent;

    public ItemIcon ItemIcon;
    public Button BuyButton;
    public Text Price;

    private ShopDefine goodsDefine;
    private List<ItemModel> items = new List<ItemModel>();
    private PlayerModel playerModel;
    private FirstRecharge firstRecharge;

    private void Awake()
    {
        BuyButton.onClick.AddListener(OnClickBuy);
    }

    public void ButtonGray()
    {
        UIManager.GrayTo(BuyButton.GetComponent<Image>());
    }

    public void Init(FirstRecharge firstRecharge, ShopDefine goodsDefine)
    {
        items.Clear();
        playerModel = PlayerSystem.Instance.m_player;
        this.firstRecharge = firstRecharge;
        Name.text = UILocalize.Get(goodsDefine.Name);
        this.goodsDefine = goodsDefine;
        // Items is a flat list of id and count pairs, and the bound Count - 1 drops an unpaired
        // last entry. For [101, 5, 202, 1, 303] the loop runs at i = 0 and i = 2, giving 101×5 and
        // 202×1.
        for (int i = 0; i < goodsDefine.Items.Count - 1; i += 2)
        {
            items.Add(new ItemModel(goodsDefine.Items[i], goodsDefine.Items[i + 1]));
        }
        UIManager.ClonePrefab(ItemParent, ItemIcon.gameObject, items.Count);
        for (int i = 0; i < items.Count; i++)
        {
            ItemParent.GetChild(i).GetComponent<ItemIcon>().UpdateIcon(items[i]);
        }

        var priceType = ResManager.Config.GetItemByid(goodsDefine.PriceType);
        // Only a price item with id 4 gets its text from the store's local price. Any other id
        // leaves Price as it was and logs an error.
        if (priceType.id == 4)
        {
            string price = PaymentSystem.Instance.GetLocalPriceByProducId(goodsDefine.ProductId);                
            Price.text = price.ToString();
        }
        else
        {
            Debug.LogError("first recharge pay not rmb");
        }

    }

    private void OnClickBuy()
    {
        // Once the player has paid the first recharge, clicks do nothing.
        if (PlayerSystem.Instance.m_player.payedFirstRecharge)
            return;

        if (PaymentSystem.Instance.m_can_purchase)
        {
            PaymentSystem.Instance.Pay(goodsDefine.ProductId, OnPayed);
        }
        else
        {
            UIManager.Instance.Tips.TipsRed("暂时不能支付");
        }
    }

    public void OnPayed(PayProduct.response msg)
    {
        if (msg.code != 0)
            return;

        // First throws if no shop row has the returned product id.
        var productDefine = ResManager.Config.Shop.Where(item => item.ProductId == msg.product_id).First();

        PlayerSystem.Instance.m_player.m_first_recharge_id = productDefine.id;

        var controller = UIManager.GetUI<MainController>(UIPanel.Main);
        controller.Button_Gift.gameObject.SetActive(false);
        var helper = gameObject.AddMissingComponent<ChestHelper>();
        helper.SetItems(Common.ConvertToItemModels(msg.items), Common.ConverToChestList(msg.chests));
        helper.UseNotInChestItems();
        helper.OpenChest(true);

        firstRecharge.ButtonGray();
    }
}
