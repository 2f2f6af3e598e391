/*
 * Shows the player's introductory gift packs as a list of toggles, with the selected pack's name,
 * description, local price, item icons and countdown in a detail area, and lets the player buy it.
 * Open filters and lists the gifts. The toggle group's active toggle then picks the pack that
 * InitOneGift draws and stores in the shared package field. Buying goes through the payment
 * system; on a successful reply the rewards are granted through a chest helper, and the pack is
 * marked bought and redrawn. Update keeps the countdown and the button's gray state current each
 * frame, and Close drops bought packs from the player's list.
 */
using Zalsatra;
using System;
using System.Linq;
using table;
using UnityEngine;
using UnityEngine.UI;

public class PackageController :UIController
{
    public Transform ToggleParent;
    public PackageToggle PackageToggle;
    public ToggleGroup ToggleGroup;

    public Transform ItemParent;
    public ItemIcon Item;

    public Text PackageName;
    public Text PackageInfo;

    public Button BuyButton;
    public Text PriceText;

    public Text TimeLeftText;

    /// <summary>
    /// Pack shown in the detail area; null until a toggle selection draws one, and
    /// UpdatePackageTime does nothing while it is null.
    /// </summary>
    PlayerModel.IntroduceGift package;

    void Awake()
    {
        BuyButton.onClick.AddListener(OnClickBuyButton);
    }

    public override void Open()
    {
        base.Open();
        InitAllGift();
    }

    public override void Close()
    {
        // Bought packs are removed only on close, so a pack just bought stays listed, grayed,
        // while the panel is still open.
        PlayerSystem.Instance.m_player.IntroduceGiftList.RemoveAll(x => x.buyed);
        base.Close();
    }

    public override void OnClickEscape()
    {
        UIManager.Close(this);
    }

    void InitAllGift()
    {
        PlayerSystem.Instance.m_player.FilterIntroduceGift();
        package = null;
        int commonCount = PlayerSystem.Instance.m_player.IntroduceGiftList.Count;
        // The loop below reads children 0 to commonCount-1, so it relies on ClonePrefab leaving at
        // least that many toggle children.
        UIManager.ClonePrefab(ToggleParent, PackageToggle.gameObject, commonCount);
        for (int i = 0; i < commonCount; i++)
        {
            Transform node = ToggleParent.GetChild(i);
            PackageToggle pl = node.GetComponent<PackageToggle>();
            PlayerModel.IntroduceGift data = PlayerSystem.Instance.m_player.IntroduceGiftList[i];
            pl.PackageName.text = UILocalize.Get(data.packDef.Name);
            pl.Package = data;
            Toggle toggle = node.GetComponent<Toggle>();
            // Clearing first keeps reused toggles from stacking another OnToggleChanged listener
            // each time the panel opens.
            toggle.onValueChanged.RemoveAllListeners();
            toggle.onValueChanged.AddListener(OnToggleChanged);
        }

        // Called directly so the detail area shows whichever toggle the group has active after the
        // list is rebuilt.
        OnToggleChanged(true);
    }

    void InitOneGift(PlayerModel.IntroduceGift package)
    {
        PackageName.text = UILocalize.Get(package.packDef.Name);
        PackageInfo.text = UILocalize.Get(package.packDef.Desc);

        PriceText.text = PaymentSystem.Instance.GetLocalPriceByProducId(package.packDef.ProductId);

        var items = table.Config.ConvertToItemModels(package.packDef.Items);
        UIManager.ClonePrefab(ItemParent, Item.gameObject, items.Count);
        for (int i = 0; i < items.Count; i++)
        {
            ItemIcon icon = ItemParent.GetChild(i).GetComponent<ItemIcon>();
            icon.UpdateIcon(items[i]);
        }

        this.package = package;

        if(package.buyed)
            UIManager.GrayTo(BuyButton.GetComponent<Image>());
        else
            UIManager.GrayBack(BuyButton.GetComponent<Image>());
    }

    void OnToggleChanged(bool value)
    {
        // Deselection also fires this event; only a selection should redraw the detail area.
        if (!value)
        {
            return;
        }

        // Only the first active toggle is drawn; with none active, the detail area and package
        // stay unchanged.
        var poolToggles = ToggleGroup.ActiveToggles();
        foreach (var toggle in poolToggles)
        {
            InitOneGift(toggle.GetComponent<PackageToggle>().Package);
            break;
        }
    }

    void OnClickBuyButton()
    {
        if (package.buyed)
        {
            UIManager.Instance.Tips.TipsRed("已购买");
            return;
        }

        if (PaymentSystem.Instance.m_can_purchase)
        {
            PaymentSystem.Instance.Pay(package.packDef.ProductId, OnPayed);
        }
        else
        {
            UIManager.Instance.Tips.TipsRed("暂时不能支付");
        }
        
    }

    void OnPayed(SprotoType.PayProduct.response msg)
    {
        // Any nonzero code ends here with no tip, and the pack stays unbought.
        if(msg.code != 0)
        {
            return;
        }
        var chestHelper = gameObject.AddMissingComponent<ChestHelper>();
        chestHelper.SetItems(Common.ConvertToItemModels(msg.items), Common.ConverToChestList(msg.chests));
        chestHelper.UseNotInChestItems();
        chestHelper.OpenChest(true);

        package.buyed = true;
        PlayerSystem.Instance.on_package_change.Invoke();
        // Redrawn after buyed is set, so the button turns gray.
        InitOneGift(package);
    }

    void Update()
    {
        UpdatePackageTime();
    }

    void UpdatePackageTime()
    {
        if (package == null)
        {
            return;
        }

        // Expiry is creation time plus duration. For example, create_ts 1000 and during_time 3600
        // at system time 4000 leave 600 to show; at 4700 the result is -100, so the text is hidden
        // and the button grayed.
        var leftTime = (package.create_ts + package.packDef.during_time) - GameTime.GameSystemTime;
        if (leftTime < 0)
        {
            TimeLeftText.gameObject.SetActive(false);
            UIManager.GrayTo(BuyButton.GetComponent<Image>());
        }
        else
        {
            TimeLeftText.text = Common.TimeShow(leftTime);
            UIManager.GrayBack(BuyButton.GetComponent<Image>());
        }
        
    }
}
