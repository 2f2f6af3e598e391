/*
 * Battle prop bar. Init binds it to a Battle and its PropController, hides every item view and
 * resets the count. Update then builds one PropItem view per frame until the count matches
 * TotalSolt, reusing pooled views before cloning Model. Each frame it also refreshes both buy
 * costs, their colors and dimming, and the cooldown slider. The buy buttons only record inputs
 * (and hook SliderDown onto DownSlider), while toggling a view selects or cancels that prop in
 * BattleInput.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

using Object = System.Object;
public class PropBattle : MonoBehaviour
{
    public Button         PropCdDownButton;
    public Text           PropCdDownCost;
    public List<PropItem> PropItemList = new List<PropItem>();
    public PropItem       Model;
    public Button         AddMoreItem;
    public Slider         CdSlider;
    public Text           MoreItemCost;
    /// <summary>
    /// 最短减少的百分比
    /// </summary>
    public RectTransform SliderRectTransform;
    /// <summary>
    /// Number of item views bound in the current battle; Init sets it to 0 and AddOnePropItem
    /// raises it.
    /// </summary>
    private int propItemCount = 0;
    private BattleController battleController;

    private Battle       battle;
    private PropController PropController;

    public ToggleGroup PropToggleGroup;
    //道具CD时，变灰
    public CanvasGroup Cgp_PropCdDown;
    //增加道具，达到上限时，变灰
    public CanvasGroup Cgp_AddMoreItem;
    private float percent = 1f;
    public void Awake()
    {
        if (PropCdDownButton != null) {
            PropCdDownButton.onClick.AddListener(OnClickPropCdDownButton);
        }
        if (AddMoreItem != null) {
            AddMoreItem.onClick.AddListener(OnClickAddItem);
        }
        // The template view itself becomes the first reusable slot, so the first prop needs no
        // clone.
        PropItemList.Add(Model);
        if (CdSlider != null) {
            CdSlider.value = 0f;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (this.PropController == null) {
            return;
        }
        // Views are added one per frame: with TotalSolt 3 after Init, they appear over three
        // frames.
        if (propItemCount < this.PropController.TotalSolt) {
            AddOnePropItem();
        }
        RefreshMoreItemCost();
        if (battle != null) {
            if (PropCdDownCost != null) {
                PropCdDownCost.text = ((int)battle.PropController.BuyCdCost).ToString();
            }


            // The slider only moves while 0 < CD < TotalCd. For CD 3 of TotalCd 10 it shows 1 -
            // 0.3 = 0.7.
            if (this.PropController.CurCDItem != null && this.PropController.CurCDItem.CD > Fix64.Zero && this.PropController.CurCDItem.CD < this.PropController.CurCDItem.TotalCd && CdSlider != null) {
                CdSlider.value = 1- (float)this.PropController.CurCDItem.CD / (float)this.PropController.CurCDItem.TotalCd;
            }
        }
    }
    public void ResetData()
    {
        CdSlider.value = 0;
    }
    void AddOnePropItem()
    {
        var propData = this.PropController.PropItemList[propItemCount];
        GameObject go = null;
        if (propItemCount < PropItemList.Count) {
            go = PropItemList[propItemCount].gameObject;
        } else {
            // Past the pooled views, a copy of Model is added as a child and kept in the pool, so
            // later Init calls reuse it.
            go = XUtility.AddChild(this.gameObject, Model.gameObject);
            //需要初始化
            PropItemList.Add(go.GetComponent<PropItem>());
        }
        go.gameObject.SetActive(true);
        go.transform.SetAsLastSibling();
        var pp = go.GetComponent<PropItem>();
        pp.InitPropInfo(propData, battle);
        propItemCount++;
        Toggle toggle = pp.GetComponent<Toggle>();
        // Listeners are cleared first so that a reused view does not call OnPropToggleChanged
        // twice.
        toggle.onValueChanged.RemoveAllListeners();
        toggle.onValueChanged.AddListener(OnPropToggleChanged);
    }
    void OnClickPropCdDownButton()
    {
        var grade = BattleFunc.GetGrade(PlayerSystem.Instance.m_player.m_medal);
        
        // A buy needs enough gold, fewer buys so far than grade.CostCD has entries, and no handler
        // already on DownSlider. If only the last of these fails, the click does nothing.
        if (battle.Gold >= battle.PropController.BuyCdCost && battle.PropController.TotalBuyCount < grade.CostCD.Count && this.PropController.DownSlider == null) {
            battle.BattleInfo.BattleRecord.Record(InputType.BuyTimeCount);
            this.PropController.DownSlider += SliderDown;
            // Hides the button when this is the last allowed buy: with three CostCD entries, it
            // hides at TotalBuyCount 2.
            if (battle.PropController.TotalBuyCount >= grade.CostCD.Count - 1) {
                PropCdDownButton.gameObject.SetActive(false);
            }
        } else if (battle.Gold < battle.PropController.BuyCdCost) {
            
            UIManager.Instance.Tips.TipsRed(Zalsatra.UILocalize.Get("Battle_Need_Gold"));
        } else if (battle.PropController.TotalBuyCount >= grade.CostCD.Count) {
            UIManager.Instance.Tips.TipsRed(Zalsatra.UILocalize.Get("Battle_BagMax"));
        }
    }

    public void SliderDown()
    {
        var grade = BattleFunc.GetGrade(PlayerSystem.Instance.m_player.m_medal);
        PropCdDownCost.text = battle.PropController.BuyCdCost.ToString();
        // For grade.CD 10, ReduceCDEach 2 and TotalBuyCount 2, percent is (10 - 4) / 10 = 0.6. The
        // bar top then goes to 0.6 * 150 = 90, where 150 is the full height that Init restores.
        percent = (float)(grade.CD - battle.PropController.TotalBuyCount * grade.ReduceCDEach) / (float)grade.CD;
        SliderRectTransform.offsetMax = new Vector2(SliderRectTransform.offsetMax.x, percent * 150);
        //准备好时候
        if (this.PropController.CurCDItem != null)
        {
            CdSlider.value = 1 - (float)this.PropController.CurCDItem.CD / (float)this.PropController.CurCDItem.TotalCd;
            Debug.Log(CdSlider.value + "******" + percent);
            // When the item is ready and its progress already reaches the shortened bar, the
            // slider is parked at 0.98. ResetData is then hooked so the controller can zero it.
            if (percent <= CdSlider.value //再次按钮的时候，修改状态
                
                &&  this.PropController.CurCDItem.IsCDReady) {
                CdSlider.value = 0.98f;

                this.PropController.ResetData += ResetData;
            }
        }
    }
    void OnClickAddItem()
    {
        // At MaxSlot the button hides and nothing is recorded.
        if (battle.PropController.TotalSolt == PropController.MaxSlot) {
            AddMoreItem.gameObject.SetActive(false);
            return;
        }
        if (battle.Gold < battle.PropController.BuySlotCost) {
            if (Cgp_AddMoreItem != null) {
                Cgp_AddMoreItem.alpha = 0.5f;
            }
            UIManager.Instance.Tips.TipsRed(Zalsatra.UILocalize.Get("Battle_Need_Gold"));
        } else {
            // Only the BuySlot input is recorded here. The button hides when this buy fills the
            // last slot, for example MaxSlot 6 with TotalSolt already 5, and Update adds the view
            // once TotalSolt grows.
            battle.BattleInfo.BattleRecord.Record(InputType.BuySlot);
            //添加一格卡槽
            AddMoreItem.gameObject.SetActive(!(this.PropController.TotalSolt >=
                                              PropController.MaxSlot - 1));
        }
    }
    public void Init(BattleController bc, Battle battle)
    {
        battleController = bc;
        this.battle = battle;
        this.PropController = battle.PropController;

        if (PropCdDownButton != null) {
            //初始化 cd冷却
            if (Cgp_PropCdDown != null) {
                Cgp_PropCdDown.alpha = 1;
            }
            PropCdDownButton.gameObject.SetActive(true);
        }
        if (AddMoreItem != null) {
            //　初始化加格子
            if (Cgp_AddMoreItem != null) {
                Cgp_AddMoreItem.alpha = 1;
            }
            AddMoreItem.gameObject.SetActive(true);
        }

        // Every pooled view is hidden and the count is zeroed, so Update rebinds views from the
        // first slot for the new battle.
        foreach (var item in PropItemList) {
            item.gameObject.SetActive(false);
        }
        propItemCount = 0;
        if (SliderRectTransform != null) {
            SliderRectTransform.offsetMax = new Vector2(SliderRectTransform.offsetMax.x, 150);
        }
    }

    void RefreshMoreItemCost()
    {
        // Without the add button, neither cost is refreshed, including the cooldown cost.
        if (AddMoreItem == null) {
            return;
        }

        PropCdDownCost.color = battle.Gold >= battle.PropController.BuyCdCost ? Color.white : Color.red;
        if (PropCdDownCost.color == Color.red) {
            Cgp_PropCdDown.alpha = 0.5f;
        } else {
            Cgp_PropCdDown.alpha = 1;
        }
        // Once the slots are full, the slot cost and its dimming are left as they were.
        if (this.PropController.SlotFull) {
            return;
        }
        var cost = this.PropController.BuySlotCost;
        MoreItemCost.color = battle.Gold >= cost ? Color.white : Color.red;
        MoreItemCost.text = cost.ToString();
        if (MoreItemCost.color == Color.red) {
            
            if (Cgp_AddMoreItem != null) {
                Cgp_AddMoreItem.alpha = 0.5f;
            }
        } else {
            
            if (Cgp_AddMoreItem != null) {
                Cgp_AddMoreItem.alpha = 1;
            }
        }
    }
    //点击选中
    void OnPropToggleChanged(bool value)
    {
        // Any non-zero ForBiddenTime blocks selection, as do toggles turning off and replays.
        if (this.PropController.ForBiddenTime != Fix64.Zero) {
            Debug.Log("道具不能使用");
            return;
        }

        if (!value || battle.BattleInfo.IsReplay) {
            return;
        }

        var toggles = PropToggleGroup.ActiveToggles();
        foreach (var t in toggles) {
            var icon = t.GetComponent<PropItem>();
            // A prop still cooling down clears every toggle and is not selected.
            if (!icon.PropData.IsCDReady) {
                PropToggleGroup.SetAllTogglesOff();
                continue;
            }
            if (icon == null) {
                Debug.LogError("skillToggle battleSkillIcon is null");
                continue;
            }
            // Clicking the prop that is already selected cancels it: the toggles go off and the
            // input goes back to Normal.
            if (battle.BattleInput.CurrentState == InputState.SelectProp && icon.PropData == battle.BattleInput.CurrentPropData) {
                ClearUnitToggle();
                battle.BattleInput.ChangeState(InputState.Normal);
                return;
            }
            battle.BattleInput.SelectProp(icon.PropData);
        }
    }

    public void ClearUnitToggle()
    {
        if (PropToggleGroup != null) {
            PropToggleGroup.SetAllTogglesOff();
        }
    }
}
