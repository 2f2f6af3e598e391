/*
 * Manages a bar of prop slots, each holding a randomly drawn prop that must finish charging before
 * use. Update charges one slot at a time, the first uncharged one in list order. Init reads the
 * player's grade from their medals, sets the charge time and slot cap, and fills the first slot.
 * GetPropItemData gives out only charged props while no ban is active. ClearItem keeps the used
 * slot object in the list and refills it through TakeOver. BuySlot and BuyTimeCount spend battle
 * gold, and the tutorial methods override normal charging.
 */
using System;
using System.Collections.Generic;
using table;

/// <summary>
/// PvP 道具栏：道具格一格一格地充能（每格充满后出现一个随机道具），可以花金币加格子、缩短充能时间；
/// 对方的“禁用道具”会让道具一段时间不能用。Everything here runs inside the lock-step battle
/// (Update per logic frame, purchases through recorded inputs), so both sides compute the same.
/// Costs and times come from the player's arena grade (ArenaDefine: CD and ReduceCDEach in 1/100 s, CostSlot, CostCD).
/// </summary>
public class PropController
{
    /// <summary> 开局的格子数 </summary>
    public const int InitSlot = 1;

    /// <summary>
    /// Only Init clears this list; elsewhere entries are appended or replaced in place, so Count is
    /// the slot count.
    /// </summary>
    public List<PropItemData> PropItemList = new List<PropItemData>();
    /// <summary> 正在充能的格子 </summary>
    public PropItemData CurCDItem;
    /// <summary>
    /// With three CostSlot strings this becomes 4; it stays 1 without a grade.
    /// </summary>
    public int MaxSlot = InitSlot;
    /// <summary> 已经买过几次缩短充能 </summary>
    public int TotalBuyCount;
    /// <summary> 禁用道具的总时间 / 剩余时间 </summary>
    public Fix64 ForBiddenTime;
    /// <summary>
    /// Counts down one frame per Update; at zero, ForBiddenTime is also cleared, and that is the
    /// value GetPropItemData checks.
    /// </summary>
    public Fix64 ForBiddenTimeCountDown;

    /// <summary> 玩家用了道具 </summary>
    public event Action PlayerUsePropAction;
    /// <summary> 界面：买了缩短充能后调用一次（调用后清空） </summary>
    public Action DownSlider;
    /// <summary> 界面：下一格开始充能时调用一次（调用后清空） </summary>
    public Action ResetData;

    private Battle battle;
    private ArenaDefine grade;
    /// <summary>
    /// Default charge time in seconds, kept if there is no grade or its CD is not positive.
    /// </summary>
    private Fix64 cdTime = (Fix64)30;
    /// <summary>
    /// While set, Update still runs the ban timer but charges nothing.
    /// </summary>
    private bool stopped;
    /// <summary>
    /// Pre-incremented and never reset, so every new or replacement prop gets a fresh id, starting
    /// at 1.
    /// </summary>
    private int itemID;

    public PropController(Battle battle)
    {
        this.battle = battle;
    }

    public void Init()
    {
        // Missing player info counts as zero medals.
        int medal = battle.BattleInfo.Playerinfo != null ? battle.BattleInfo.Playerinfo.medal : 0;
        grade = BattleFunc.GetGrade(medal);
        if (grade != null)
        {
            if (grade.CD > 0)
            {
                // 表里的时间以 1/100 秒计（与地图波次时间一样经 BattleFunc.FromConfig 换算）
                cdTime = BattleFunc.FromConfig(grade.CD);
            }
            MaxSlot = InitSlot + (grade.CostSlot != null ? grade.CostSlot.Count : 0);
        }
        // If BattleInfo.PropList is empty, NewItem returns null and no slot is added.
        PropItemList.Clear();
        for (int i = 0; i < InitSlot; i++)
        {
            AddSlot();
        }
    }

    public int TotalSolt
    {
        get { return PropItemList.Count; }
    }

    public bool SlotFull
    {
        get { return TotalSolt >= MaxSlot; }
    }

    /// <summary> 再加一格的价格 </summary>
    public Fix64 BuySlotCost
    {
        get
        {
            if (grade == null || grade.CostSlot == null || grade.CostSlot.Count == 0)
            {
                return Fix64.Zero;
            }
            // Bought slots are TotalSolt minus InitSlot, so with 1 slot the first price applies;
            // past the end the index is clamped to the last price.
            int index = BattleFunc.Clamp(TotalSolt - InitSlot, 0, grade.CostSlot.Count - 1);
            return (Fix64)ParseCost(grade.CostSlot[index]);
        }
    }

    /// <summary> 下一次缩短充能的价格 </summary>
    public Fix64 BuyCdCost
    {
        get
        {
            if (grade == null || grade.CostCD == null || grade.CostCD.Count == 0)
            {
                return Fix64.Zero;
            }
            // After two purchases the third price, CostCD[2], applies.
            int index = BattleFunc.Clamp(TotalBuyCount, 0, grade.CostCD.Count - 1);
            return (Fix64)ParseCost(grade.CostCD[index]);
        }
    }

    /// <summary> 当前每格的充能时间 </summary>
    public Fix64 TotalCd
    {
        get
        {
            Fix64 cd = cdTime;
            if (grade != null)
            {
                // With CD 3000, ReduceCDEach 500 and two purchases, this gives 30 − 10 = 20 s.
                cd -= BattleFunc.FromConfig(TotalBuyCount * grade.ReduceCDEach);
            }
            // The floor of one second keeps any number of purchases from reaching zero.
            return cd < Fix64.One ? Fix64.One : cd;
        }
    }

    /// <summary> 价格配置形如 "200" 或 "200002,200"：取最后一个数 </summary>
    private static int ParseCost(string cost)
    {
        if (string.IsNullOrEmpty(cost))
        {
            return 0;
        }
        var parts = cost.Split(new[] { ',', ';', ':', '|' }, StringSplitOptions.RemoveEmptyEntries);
        int value;
        // An unparsable last part gives 0 instead of throwing.
        return parts.Length > 0 && int.TryParse(parts[parts.Length - 1].Trim(), out value) ? value : 0;
    }

    private PropItemData NewItem()
    {
        var list = battle.BattleInfo.PropList;
        if (list == null || list.Count == 0)
        {
            return null;
        }
        // Draws from battle.Random, so the order of NewItem calls changes which props later draws
        // give.
        var prop = list[battle.Random.Next(list.Count)];
        var item = new PropItemData(battle, ++itemID, prop.ID, prop.Level);
        item.TotalCd = TotalCd;
        item.CD = item.TotalCd;
        return item;
    }

    private void AddSlot()
    {
        var item = NewItem();
        if (item != null)
        {
            PropItemList.Add(item);
        }
    }

    public void Update()
    {
        // This runs before the stopped check, so a ban still expires while charging is halted.
        if (ForBiddenTimeCountDown > Fix64.Zero)
        {
            ForBiddenTimeCountDown -= BattleDefine.FrameLen;
            if (ForBiddenTimeCountDown <= Fix64.Zero)
            {
                ForBiddenTimeCountDown = Fix64.Zero;
                ForBiddenTime = Fix64.Zero;
            }
        }
        if (stopped)
        {
            return;
        }
        // A new slot is picked only when none is charging or the current one is done.
        if (CurCDItem == null || CurCDItem.CD <= Fix64.Zero)
        {
            CurCDItem = null;
            foreach (var item in PropItemList)
            {
                if (item.CD > Fix64.Zero)
                {
                    CurCDItem = item;
                    if (ResetData != null)
                    {
                        // Cleared before it runs, so it fires once; the UI must set it again to
                        // hear about the next slot.
                        var reset = ResetData;
                        ResetData = null;
                        reset();
                    }
                    break;
                }
            }
        }
        if (CurCDItem != null)
        {
            CurCDItem.CD -= BattleDefine.FrameLen;
            if (CurCDItem.CD < Fix64.Zero)
            {
                // Clamped at zero so the next Update's CD <= 0 test moves on.
                CurCDItem.CD = Fix64.Zero;
            }
        }
    }

    /// <summary> 可以使用的道具（冷却完毕、没被禁用） </summary>
    public PropItemData GetPropItemData(int id)
    {
        // Any active ban hides every prop, charged or not.
        if (ForBiddenTime > Fix64.Zero)
        {
            return null;
        }
        foreach (var item in PropItemList)
        {
            if (item.ID == id)
            {
                // A matching id that is still charging returns null, the same as an unknown id.
                return item.IsCDReady ? item : null;
            }
        }
        return null;
    }

    /// <summary> 道具用掉了：这一格换一个新道具重新充能 </summary>
    public void ClearItem(int id)
    {
        for (int i = 0; i < PropItemList.Count; i++)
        {
            var item = PropItemList[i];
            if (item.ID != id)
            {
                continue;
            }
            // If there is nothing to draw, TakeOver is skipped and the slot keeps its used prop.
            var fresh = NewItem();
            if (fresh != null)
            {
                item.TakeOver(fresh);
            }
            if (CurCDItem == item)
            {
                // The next Update searches again, so the refilled slot waits its turn in list
                // order.
                CurCDItem = null;
            }
            break;
        }
        // Fires even when no slot had that id.
        if (PlayerUsePropAction != null)
        {
            PlayerUsePropAction();
        }
    }

    /// <summary> 花金币加一格 </summary>
    public void BuySlot()
    {
        // A full bar or too little gold returns without changing gold or slots.
        if (SlotFull)
        {
            return;
        }
        Fix64 cost = BuySlotCost;
        if (battle.Gold < cost)
        {
            return;
        }
        battle.Gold -= cost;
        AddSlot();
    }

    /// <summary> 花金币缩短充能时间（正在充能的这一格也随之缩短） </summary>
    public void BuyTimeCount()
    {
        // Purchases stop once TotalBuyCount reaches the number of CostCD prices.
        if (grade == null || grade.CostCD == null || TotalBuyCount >= grade.CostCD.Count)
        {
            return;
        }
        Fix64 cost = BuyCdCost;
        if (battle.Gold < cost)
        {
            return;
        }
        battle.Gold -= cost;
        TotalBuyCount++;
        Fix64 total = TotalCd;
        // Trims any remaining charge above the new total; e.g. 25 s left with a new total of 20 s
        // becomes 20 s.
        foreach (var item in PropItemList)
        {
            item.TotalCd = total;
            if (item.CD > total)
            {
                item.CD = total;
            }
        }
        if (DownSlider != null)
        {
            var down = DownSlider;
            DownSlider = null;
            down();
        }
    }

    /// <summary> 新手引导：立刻给出指定道具 </summary>
    public void CreatPropImmediately(int propId)
    {
        stopped = false;
        // Replaces the charging slot, or the first slot if none is charging; an empty list
        // returns.
        int index = CurCDItem != null ? PropItemList.IndexOf(CurCDItem) : 0;
        if (index < 0 || index >= PropItemList.Count)
        {
            return;
        }
        int level = 1;
        if (battle.BattleInfo.PropList != null)
        {
            // There is no break, so a repeated id takes the last level; an absent id keeps level
            // 1.
            foreach (var p in battle.BattleInfo.PropList)
            {
                if (p.ID == propId)
                {
                    level = p.Level;
                }
            }
        }
        var item = new PropItemData(battle, ++itemID, propId, level);
        item.TotalCd = TotalCd;
        // Zero charge makes it usable at once; clearing CurCDItem lets the next Update pick
        // another slot.
        item.CD = Fix64.Zero;
        PropItemList[index] = item;
        CurCDItem = null;
    }

    /// <summary> 新手引导：停止充能 </summary>
    public void StopProp()
    {
        // Halts charging only; Update still runs the ban timer.
        stopped = true;
    }
}
