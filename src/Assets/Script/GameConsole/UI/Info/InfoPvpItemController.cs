/*
 * Shows the detail panel for one prop, whose id is passed as Contexts[0] on Open. InitShowInfo
 * fills the descriptive labels and the piece progress bar, then calls UpdateButtonState.
 * UpdateButtonState chooses between two states. In the upgrading state, a worker is assigned, and
 * the panel shows finish-now, effects and a countdown coroutine. In the idle state, it shows the
 * upgrade button, grayed unless enough pieces are owned. Start subscribes InitShowInfo to the prop
 * change event so the panel redraws itself when props change. PropId, Worker and m_is_upgrading
 * are shared between the click handlers, the state refresh and the coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Zalsatra;

public class InfoPvpItemController : UIController
{
    private int PropId;

    public Text Text_Level;
    public Text Text_Name;
    public Text Text_InfoDes;
    public Text Text_InfoDetail;
    public Text Text_CrystalNumber;
    public Text Text_ExpPlayer;
    public Text Text_NeedPieceNumber;
    public Text Text_WokerNumber;
    public Text Text_PieceNumber;
    public Text Text_EmployWokerCount;
    public Text Text_ButtonUnlockDes;
    public Text Text_ButtonFinishTime;
    public Text Text_ButtonUpgradeTime;
    public MeshRenderer Image_Icon;
    public Image Image_Icon_Slider;
    public Button Button_Close;
    public Button Button_FinishNow;
    public AdsButton Button_AD;
    public Button Button_Upgrade;
    public Button ButtonGray;
    public GameObject Obj_Upgrade;
    public Slider Slider_Piece;
    /// <summary>
    /// Set to the worker currently upgrading this prop, or null when idle; the countdown and
    /// finish-now dialog read its LeftUpgradeTime.
    /// </summary>
    private WorkingModel Worker;
    /// <summary>
    /// Keeps the UpgradingUpdate loop running while true; UpdateButtonState clears it and sets it
    /// again only in the upgrading state.
    /// </summary>
    private bool m_is_upgrading;

    public List<GameObject> UpgradeEffectList = new List<GameObject>();
    private float SplashTime = 1.0f;

    void Start()
    {
        Button_Close.onClick.AddListener(OnClickClose);
        Button_FinishNow.onClick.AddListener(OnClickFinishNow);
        Button_Upgrade.onClick.AddListener(OnClickUpgrade);

        PropSystem.Instance.EventPropChange.AddListener(InitShowInfo);
    }

    void Update()
    {
    }

    public override void Open()
    {
        base.Open();
        // Contexts[0] must hold a boxed int prop id, since it is unboxed directly.
        PropId = (int)Contexts[0];
        m_is_upgrading = false;
        InitShowInfo();
        Button_AD.InitButtonData(PropId);
    }

    public override void Close()
    {
        base.Close();
    }

    public override void OnClickEscape()
    {
        UIManager.Close(this);
    }

    public void InitShowInfo()
    {
        var item = ResManager.Config.GetPropById(PropId);
        // The level is read fresh from the player's prop info on every call, so it reflects
        // upgrades finished since the panel opened.
        var level = PlayerSystem.Instance.m_player.m_prop_info[PropId].Level;
        Text_Level.text = UILocalize.Get("Tech_U_level", level.ToString());
        Text_Name.text = UILocalize.Get(item.Name);
        Text_InfoDes.text = UILocalize.Get(item.Label);
        Text_InfoDetail.text = ResManager.Config.GetPropDesc(item.Id, level);
        Text_ExpPlayer.text = item.GetPlayerExp(level) + string.Empty;
        Text_WokerNumber.text = item.GetCostWorker(level) + string.Empty;
        Text_ButtonUnlockDes.text = UILocalize.Get("UH_Need_Age", item.GetPlayerLevel(level));
        Image_Icon.sharedMaterial.SetTexture("_MainTex", UIManager.GetTextureByPropName(item.Icon));
        Image_Icon.sharedMaterial.SetTexture("_SpecTex", UIManager.GetTextureByPropName(item.Icon));
        Image_Icon_Slider.sprite = UIManager.GetSprite(item.Icon);
        Text_NeedPieceNumber.text = item.GetCostPiece(level) + string.Empty;

        //进度条
        var rate = (float)ItemSystem.Instance.GetItemCount(item.ItemId) / (float)item.GetCostPiece(level);
        // The fill is owned pieces divided by the cost, clamped to 1. For example, 15 owned
        // against a cost of 10 gives 1.5, which clamps to a full bar.
        if (rate > 1)
        {
            Slider_Piece.value = 1;
        }
        else
        {
            Slider_Piece.value = rate;
        }

        // The gray cover is shown only while the player's level is below the level this prop
        // requires.
        if (item.GetPlayerLevel(level) <= PlayerSystem.Instance.m_player.m_level)
        {
            ButtonGray.gameObject.SetActive(false);
        }
        else
        {
            ButtonGray.gameObject.SetActive(true);
        }




        //状态判断
        UpdateButtonState();
    }

    private void UpdateButtonState()
    {
        //按钮状态
        Button_FinishNow.gameObject.SetActive(false);
        // Every state-dependent element is hidden first, so each branch below only has to turn on
        // what its state needs.
        Button_Upgrade.gameObject.SetActive(false);
        Button_AD.Obj_Button.gameObject.SetActive(false);
        Text_ExpPlayer.transform.parent.gameObject.SetActive(false);
        Obj_Upgrade.gameObject.SetActive(false);
        Text_EmployWokerCount.gameObject.SetActive(false);
        m_is_upgrading = false;

        var item = ResManager.Config.GetPropById(PropId);
        var level = PlayerSystem.Instance.m_player.m_prop_info[PropId].Level;

        // The upgrade states apply only below max level; the final else shows the max-level text.
        if (!item.IsMaxLevel(level))
        {
            Worker = WorkerSysten.Instance.GetWorkingProp(PropId);
            // An upgrade is running toward the last level (level + 1 equals LevelCount). For
            // example, with 5 levels and level 4, there is no further cost, so the max text is
            // shown.
            if (null != Worker && level + 1 == item.LevelCount)
            {
                Text_InfoDetail.text = ResManager.Config.GetPropDesc(item.Id, level);
                Text_PieceNumber.text = UILocalize.Get("Tech_Level_Max");
            }
            else if (null != Worker)
            {
                // While upgrading, the piece count is measured against the cost of the next level.
                Text_PieceNumber.text = ItemSystem.Instance.GetItemCount(item.ItemId) + "/" + item.GetCostPiece(level + 1);
                Text_InfoDetail.text = ResManager.Config.GetPropUpgradeDesc(item.Id, level);
            }
            else
            {
                // When idle, the count is shown as owned/cost for the current level, such as
                // "7/10". The upgrade description appears only once the owned pieces reach that
                // cost.
                Text_PieceNumber.text = ItemSystem.Instance.GetItemCount(item.ItemId) + "/" + item.GetCostPiece(level);
                if (ItemSystem.Instance.GetItemCount(item.ItemId) >= item.GetCostPiece(level))
                {
                    Text_InfoDetail.text = ResManager.Config.GetPropUpgradeDesc(item.Id, level);
                }
                else
                {
                    Text_InfoDetail.text = ResManager.Config.GetPropDesc(item.Id, level);
                }
            }

            // The upgrading state shows finish-now and the workers in use, turns on the effects,
            // and starts the countdown coroutine.
            if (null != Worker)
            {
                Button_FinishNow.gameObject.SetActive(true);
                Text_EmployWokerCount.gameObject.SetActive(true);
                Text_EmployWokerCount.text = UILocalize.Get("Tech_Worker_Used", item.GetCostWorker(level));
                Text_ButtonFinishTime.text = Common.TimeShow(Worker.LeftUpgradeTime);
                ShowEffect(true);
                m_is_upgrading = true;
                StartCoroutine(UpgradingUpdate());
            }
            else
            {
                Button_Upgrade.gameObject.SetActive(true);
                Text_ExpPlayer.transform.parent.gameObject.SetActive(true);
                Text_ButtonUpgradeTime.text = Common.TimeShow(item.GetCostTime(level));

                // The upgrade button is always shown in this branch; only its gray look depends on
                // having enough pieces.
                if (ItemSystem.Instance.GetItemCount(item.ItemId) >= item.GetCostPiece(level) && !item.IsMaxLevel(level))
                {
                    Button_Upgrade.gameObject.SetActive(true);
                    UIManager.GrayBack(Button_Upgrade.GetComponent<Image>());
                }
                else
                {
                    UIManager.GrayTo(Button_Upgrade.GetComponent<Image>());
                }

                // The upgrade indicator object appears whenever the owned pieces cover the current
                // level's cost.
                if (ItemSystem.Instance.GetItemCount(item.ItemId) >= item.GetCostPiece(level))
                {
                    Obj_Upgrade.gameObject.SetActive(true);
                }

                ShowEffect(false);
            }
        }
        else 
        {
            ShowEffect(false);
            Text_InfoDetail.text = ResManager.Config.GetPropDesc(item.Id, level);
            Text_PieceNumber.text = UILocalize.Get("Tech_Level_Max");
        }
    }

    /// <summary>
    /// Every half second, redraws the remaining time and its crystal price from
    /// Worker.LeftUpgradeTime, until m_is_upgrading becomes false.
    /// </summary>
    IEnumerator UpgradingUpdate()
    {
        while (m_is_upgrading)
        {
            Text_ButtonFinishTime.text = Common.TimeShow(Worker.LeftUpgradeTime);
            Text_CrystalNumber.text = Common.TimeToCrystal(Worker.LeftUpgradeTime) + string.Empty;
            yield return new WaitForSeconds(0.5f);
        }
    }

    //关闭
    private void OnClickClose()
    {
        // Closes by panel id through UIManager rather than closing this instance directly.
        UIManager.Close(UIPanel.InfoPvpItem);
    }

    //立即完成
    private void OnClickFinishNow()
    {
        // Builds the two-button dialog context. It contains type 3, a title, and one item with id
        // 1 whose count is the crystal price of the remaining time. The ok callback finishes the
        // upgrade through WorkerSysten.
        XTable contexts = new XTable();
        contexts["type"] = 3;
        contexts["title"] = UILocalize.Get("Tech_Item_UpgradeNeedCrystal");
        List<ItemModel> items = new List<ItemModel>();
        ItemModel item = new ItemModel();
        item.m_id = 1;
        item.m_count = Common.TimeToCrystal(Worker.LeftUpgradeTime);
        items.Add(item);
        contexts["items"] = items;
        contexts["ok"] = new System.Action(delegate
        {
            WorkerSysten.Instance.FinishNowProp(PropId);
        });
        UIManager.Open(UIPanel.WinTwoButton, contexts);
        // The indicator and effects are hidden as soon as the dialog opens, before the player
        // confirms.
        Obj_Upgrade.gameObject.SetActive(false);
        ShowEffect(false);
    }

    //提升
    private void OnClickUpgrade()
    {
        //碎片是否足够
        var item = ResManager.Config.GetPropById(PropId);
        var level = PlayerSystem.Instance.m_player.m_prop_info[PropId].Level;
        // Pieces are checked before workers. A worker shortage also opens the worker list so
        // workers can be freed.
        if (ItemSystem.Instance.GetItemCount(item.ItemId) < item.GetCostPiece(level))
        {
            UIManager.Instance.Tips.TipsRed(UILocalize.Get("Tech_Not_Enough_Card"));
            return;
        }

        //工人够不够
        if (!WorkerSysten.Instance.HasFreeWorkers(item.GetCostWorker(level)))
        {
            UIManager.Instance.Tips.TipsRed(UILocalize.Get("Tech_Not_Enough_Worker"));
            UIManager.Open(UIPanel.WorkerList);
            return;
        }

        //开始提升
        PropSystem.Instance.UpgradeProp(PropId);


        //更改状态
        Worker = WorkerSysten.Instance.GetWorkingProp(PropId);
        Button_FinishNow.gameObject.SetActive(true);
        Button_Upgrade.gameObject.SetActive(false);
        // Uses the level read before the upgrade call, so the cost shown is the one that was just
        // paid.
        Text_PieceNumber.text = ItemSystem.Instance.GetItemCount(item.ItemId) + "/" + item.GetCostPiece(level);
        ShowEffect(true);

        //刷新Pvp页面
        TechController controller = UIManager.GetUI<TechController>(UIPanel.Tech);
        // Refreshes the Tech panel's item page so its list shows the new upgrade state.
        controller.ItemPage.UpdateInfo();

        //进度条
        var rate = (float)ItemSystem.Instance.GetItemCount(item.ItemId) / (float)item.GetCostPiece(level);
        if (rate > 1)
        {
            Slider_Piece.value = 1;
        }
        else
        {
            Slider_Piece.value = rate;
        }

        Obj_Upgrade.gameObject.SetActive(false);
        // Re-derives every button and label from current system state, replacing the manual
        // changes made above.
        UpdateButtonState();
    }

    /// <summary>
    /// Turns every object in UpgradeEffectList on or off together.
    /// </summary>
    private void ShowEffect(bool isActive)
    {
        for (int i = 0; i < UpgradeEffectList.Count; i++)
        {
            UpgradeEffectList[i].SetActive(isActive);
        }
    }
}
