/*
 * Drives the shop panel: it fills the goods sections from config on Open, selects a tab, and
 * refreshes the resource counters every frame. The tab is chosen by Contexts[0] as an index into
 * Toggles, and the add-worker and add-crystal buttons write that value before switching tabs.
 * Every goods item reports purchases through BuyGoods, which opens the shared goods info view.
 * Update keeps the stardust section visible only while the player holds stardust and the config
 * defines stardust goods.
 */
using Zalsatra;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopController : UIController
{
    public GameObject StardustRes;
    public Text WorkerNum;
    public Button AddWorker;
    public Text CrystalNum;
    public Button AddCrystal;
    public Text StardustNum;

    /// <summary>
    /// Not serialized, so these arena fields get no inspector value.
    /// </summary>
    [System.NonSerialized]
    public GameObject ArenaBar;
    [System.NonSerialized]
    public GameObject ArenaGrid;
    [System.NonSerialized]
    public ShopGoods ArenaGoods;

    public GameObject WorkerBar;
    public ShopGoods WorkerGoods;

    public GameObject StardustBar;
    public ShopGoods StardustGoods;

    public Button CloseButton;
    public Button HelpButton;

    public ShopGoodsInfo GoodsInfo;

    public MonthlyCard MonthlyCard;

    public List<ShopGroup> ShopGroupList;

    public ToggleGroup ToggleGroup;
    public List<Toggle> Toggles;

    /// <summary>
    /// Cached by UpdateResBar so Update can test it.
    /// </summary>
    int stardust;

    int purchedWorkerCount;

    private void Awake()
    {
        CloseButton.onClick.AddListener(() =>
        {
            UIManager.Close(this);
        });

        HelpButton.onClick.AddListener(() =>
        {
            UIManager.Instance.OpenHelp("HelpLink_Treasure");
        });

        AddWorker.onClick.AddListener(() =>
        {
            // Writing the tab index into Contexts makes a later OpenToggle with the same context
            // return to this tab.
            if (Contexts.Length > 0)
                Contexts[0] = 1;
            // Clearing the group first means the target toggle always changes from off to on, so
            // its value-changed handlers run even if it was already on.
            ToggleGroup.SetAllTogglesOff();
            Toggles[1].isOn = true;
        });

        AddCrystal.onClick.AddListener(() =>
        {
            if (Contexts.Length > 0)
                Contexts[0] = 3;
            ToggleGroup.SetAllTogglesOff();
            Toggles[3].isOn = true;
        });
    }

    public override void Open()
    {
        base.Open();

        UpdateResBar();
        InitShopGroupGoods();
        InitWorkerGoods();
        InitStardustGoods();
        InitMonthlyCard();

        OpenToggle();
    }

    void OpenToggle()
    {
        // With no context the shop opens on tab 0; any context value must be a valid index into
        // Toggles.
        int toggleIdx = 0;
        if (Contexts.Length > 0)
            toggleIdx = (int)Contexts[0];

        ToggleGroup.SetAllTogglesOff();
        Toggles[toggleIdx].isOn = true;
    }

    public override void Close()
    {
        base.Close();
    }

    public override void OnClickEscape()
    {
        UIManager.Close(this);
    }

    void InitArenaGoods()
    {
        var playerGrade = PlayerSystem.Instance.m_player.m_grade;
        // Grades with no arena goods entry hide the whole arena bar.
        if (!ResManager.Config.AreanGoodsDict.ContainsKey(playerGrade))
        {
            ArenaBar.SetActive(false);
            return;
        }

        ArenaBar.SetActive(true);
        var goodsList = ResManager.Config.AreanGoodsDict[playerGrade];
        // Clones enough items under the grid, then binds the first goodsList.Count children by
        // index.
        UIManager.ClonePrefab(ArenaGrid.transform, ArenaGoods.gameObject, goodsList.Count);

        for (int i = 0; i < goodsList.Count; i++)
        {
            var goodsConfig = goodsList[i];
            var goodsItem = ArenaGrid.transform.GetChild(i).GetComponent<ShopGoods>();
            goodsItem.Init(goodsConfig, BuyGoods);
        }
    }

    public void BuyGoods(ShopGoods shopGoods)
    {
        GoodsInfo.gameObject.SetActive(true);
        GoodsInfo.Init(shopGoods);
    }

    void InitShopGroupGoods()
    {
        foreach (var shopGroup in ShopGroupList)
        {
            shopGroup.Init();
        }
    }

    void InitWorkerGoods()
    {
        var goodsConfig = ResManager.Config.WorkerGoods;
        if (goodsConfig == null)
        {
            WorkerBar.SetActive(false);
            return;
        }

        WorkerBar.SetActive(true);
        WorkerGoods.Init(goodsConfig, BuyGoods);
        // Cached from the purchase count of the worker goods id; it is not refreshed until the
        // next Open.
        purchedWorkerCount = PlayerSystem.Instance.GetPurchasedCount(goodsConfig.id);
    }

    void InitStardustGoods()
    {
        var goodsConfig = ResManager.Config.StardustGoods;
        if (goodsConfig == null)
        {
            StardustBar.SetActive(false);
            return;
        }

        StardustBar.SetActive(true);
        StardustGoods.Init(goodsConfig, BuyGoods);
    }

    void InitMonthlyCard()
    {
        MonthlyCard.Init();
    }

    void UpdateResBar()
    {
        WorkerNum.text = PlayerSystem.Instance.m_player.m_worker_list.Count.ToString();
        CrystalNum.text = ItemSystem.Instance.GetItemCount(ItemId.Crystal).ToString();

        stardust = ItemSystem.Instance.GetItemCount(ItemId.Stardust);
        StardustNum.text = stardust.ToString();
        StardustRes.SetActive(stardust > 0);
    }

    /// <summary>
    /// The per-frame visibility check overrides the bar shown by InitStardustGoods, so the stardust
    /// bar hides from the next frame when the player holds no stardust.
    /// </summary>
    void Update()
    {
        UpdateResBar();

        StardustBar.SetActive(stardust > 0 && ResManager.Config.StardustGoods != null);
    }
}
