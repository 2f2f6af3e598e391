using System;
using System.Collections.Generic;
using table;

/// <summary>
/// PvP 道具栏里的一格：装着的道具、它的冷却，以及使用时选中的目标。
/// ID is unique in the battle and is what the UseItem input names.
/// </summary>
public class PropItemData
{
    public int ID;
    public int PropID;
    public int Level = 1;
    public PropDefine PropDefine;
    public TargetArgs TargetArgs;
    public List<PropActionDefine> ActionList = new List<PropActionDefine>();
    public List<Unit> Targets = new List<Unit>();
    /// <summary> 剩余冷却（秒），0 为可用 </summary>
    public Fix64 CD;
    public Fix64 TotalCd;
    public Battle Battle;

    public PropItemData(Battle battle, int id, int propID, int level)
    {
        Battle = battle;
        ID = id;
        SetProp(propID, level);
    }

    public void SetProp(int propID, int level)
    {
        PropID = propID;
        Level = level < 1 ? 1 : level;
        PropDefine = ResManager.Config.GetPropById(propID);
        TargetArgs = PropDefine.TargetArgs;
        ActionList.Clear();
        List<int> actionIDs = PropDefine.ActionList;
        var feature = Battle.HeroFeature != null ? Battle.HeroFeature.PropFeature(propID) : null;
        if (feature != null && feature.IDList != null && feature.IDList.Count > 0)
        {
            actionIDs = feature.IDList;
        }
        foreach (var actionID in actionIDs)
        {
            var define = ResManager.Config.GetPropActionById(actionID);
            if (define != null)
            {
                ActionList.Add(define);
            }
        }
        Targets.Clear();
    }

    public bool IsCDReady
    {
        get { return CD <= Fix64.Zero && PropDefine != null; }
    }

    /// <summary>
    /// 以 pos 为中心在己方或对方战场上选目标（动作自己的条件优先，没有则用道具的），结果存入 Targets
    /// </summary>
    public List<Unit> FindTarget(FixVector2 pos, PropSide side, TargetArgs actionTargetArgs, TargetArgs propTargetArgs)
    {
        var battle = side == PropSide.Self || Battle.BattleInfo.OpponentBattle == null ? Battle : Battle.BattleInfo.OpponentBattle;
        var targetArgs = actionTargetArgs != null && actionTargetArgs.TeamList != null && actionTargetArgs.TeamList.Count > 0
            ? actionTargetArgs : propTargetArgs;
        if (targetArgs == null || targetArgs.TeamList == null)
        {
            Targets = new List<Unit>();
            return Targets;
        }
        Targets = BattleFunc.FindTarget(battle, battle.Hero, targetArgs, Level, new List<Unit>(), false, pos);
        return Targets;
    }
}
