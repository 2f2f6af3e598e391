/*
 * Monthly card shop widget driven by player.monthly_card_state: 0 shows the before-purchase panel
 * with the local store price, 1 shows the receive panel, and 2 shows the after-receive panel with
 * a countdown. Awake wires the buttons, fills the tip texts and subscribes Init to
 * on_monthly_card_change, so the view redraws when the card changes. Buying goes through
 * PaymentSystem and then OnPayed, and receiving sends a request to the server. Update turns state
 * 2 back into 1 when the countdown ends.
 */
using System.Linq;
using Zalsatra;
using SprotoType;
using table;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 月卡
/// </summary>
public class MonthlyCard : MonoBehaviour
{
    public Button    BuyButton;
    public Button    ReceiveButton;
    public Text      ReceiveLeftTimeText;

    public Transform ItemParent;
    public ItemIcon  ItemIcon;

    public Text  PriceText;
    public GameObject BeforePurch;
    public GameObject BeforeReceive;
    public GameObject AfterReceive;
    public Text ReceiveCountText;
    public Text   ShopCardTip1;
    public Text   ShopCardTip2;
    public Text   ShopCardTip3;
    public Text   ShopCardTip3_2;
    public Text   ShopCardTip5;
    public GameObject RedTips;
    //跟货币关联
    private ShopDefine goodsDefine;
    private PlayerModel player { get { return PlayerSystem.Instance.m_player; } }
    void Awake()
    {
        BuyButton.onClick.AddListener(OnClickBuy);
        ReceiveButton.onClick.AddListener(OnClickReceive);
        PlayerSystem.Instance.on_monthly_card_change.AddListener(Init);
        // The tip texts format the element at index 1 of the configured item lists, so those lists
        // need at least two entries.
        ShopCardTip1.text = Zalsatra.UILocalize.Get("Shop_Card_Tip_1",ResManager.Config.MonthlyCardGoods.FirstMonthlyCardItems[1]);
        ShopCardTip2.text = Zalsatra.UILocalize.Get("Shop_Card_Tip_2",ResManager.Config.MonthlyCardGoods.Items[1]);
        ShopCardTip3.text = Zalsatra.UILocalize.Get("Shop_Card_Tip_3",ResManager.Config.MonthlyCardGoods.Items[1]);
        ShopCardTip3_2.text =  Zalsatra.UILocalize.Get("Shop_Card_Tip_3",ResManager.Config.MonthlyCardGoods.Items[1]);
        ReceiveCountText.text = ResManager.Config.MonthlyCardGoods.Items[1].ToString();
    }
    public void Init()
    {
        // The shown panels follow monthly_card_state, while the price-or-reward branch follows
        // purched_monthly_card.
        bool purched = player.purched_monthly_card;
        BeforePurch.SetActive(player.monthly_card_state == 0);
        BeforeReceive.SetActive(player.monthly_card_state == 1);
        AfterReceive.SetActive(player.monthly_card_state == 2);
        goodsDefine = ResManager.Config.MonthlyCardGoods;
        if (!purched) {
            if (PriceText != null) {
                PriceText.text = PaymentSystem.Instance.GetLocalPriceByProducId(goodsDefine.ProductId);
            }
        }else{
            var items = Config.ConvertToItemModels(goodsDefine.Items);
            ShopCardTip5.text = Zalsatra.UILocalize.Get("Shop_Card_Tip_5",player.m_monthly_card_left_day);
            // The loop below reads child i of ItemParent, so ClonePrefab must leave at least
            // items.Count children there.
            UIManager.ClonePrefab(ItemParent, ItemIcon.gameObject, items.Count);

            for (int i = 0; i < items.Count; i++) {
                ItemParent.GetChild(i).GetComponent<ItemIcon>().UpdateIcon(items[i]);
            }
            // State 1 hides the countdown and calls GrayBack on the receive button image; any
            // other purchased state shows the countdown and calls GrayTo.
            if (player.monthly_card_state == 1) {
                ReceiveLeftTimeText.gameObject.SetActive(false);
                UIManager.GrayBack(ReceiveButton.GetComponent<Image>());
            } else {
                ReceiveLeftTimeText.gameObject.SetActive(true);
                UIManager.GrayTo(ReceiveButton.GetComponent<Image>());

            }
        }

    }
    void OnClickBuy()
    {
        if (PlayerSystem.Instance.m_player.purched_monthly_card) {
            return;
        }
        if (PaymentSystem.Instance.m_can_purchase) {
            PaymentSystem.Instance.Pay(goodsDefine.ProductId, OnPayed);
        } else {
            UIManager.Instance.Tips.TipsRed("暂时不能支付");
        }
    }


    void OnClickReceive()
    {
        // Only state 1 sends the receive request; clicks in any other state are ignored.
        if (player.monthly_card_state != 1) {
            return;
        }
        var net = new ReceiveMonthlyCard.request();
        net.product_id = goodsDefine.ProductId;
        NetManager.Instance.SendToServer(net, 136);
    }
    public void OnPayed(PayProduct.response msg)
    {
        // A non-zero code stops here, with no reward handling.
        if (msg.code != 0) {
            return;
        }
        // Granted items and chests go through a ChestHelper on this object, which is added once
        // and then reused. The card info is applied to the player last.
        ChestHelper c = gameObject.AddMissingComponent<ChestHelper>();
        c.SetItems(Common.ConvertToItemModels(msg.items), Common.ConverToChestList(msg.chests));
        c.UseNotInChestItems();
        c.OpenChest(true);
        player.InitMonthlyCard(msg.monthly_card_info);
    }

    public void Update()
    {
        if (player.monthly_card_state == 2) {
            // This is the time left until m_monthly_card_get_ts, shown with Common.TimeShow. Once
            // it reaches zero or less the state is set to 1, which turns RedTips on in the same
            // frame.
            int time = player.m_monthly_card_get_ts - GameTime.GameSystemTime;
            ReceiveLeftTimeText.text =  Common.TimeShow(time);
            if (time <= 0) {
                player.monthly_card_state = 1;
            }
        }
        if (RedTips != null) {
            RedTips.SetActive(player.monthly_card_state == 1);
        }
    }

}
