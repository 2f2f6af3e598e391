using System.Collections.Generic;
using table;

// A PvP prop in a battle (PropController): its slot id, the prop and level, its actions, its cool-down,
// and the units its last use aimed at. Self props act on the own field, Enemy props on the opponent's.
public class PropItemData
{
    public int ID;
    public int PropID;
    public int Level;
    public PropDefine PropDefine;
    public TargetArgs TargetArgs;
    public List<PropActionDefine> ActionList = new List<PropActionDefine>();
    public List<Unit> Targets = new List<Unit>();
    public Fix64 CD = Fix64.Zero;
    public Fix64 TotalCd = Fix64.Zero;
    public Battle Battle;

    public PropItemData(Battle battle, int id, int prop_id, int level)
    {
        Battle = battle;
        ID = id;
        PropID = prop_id;
        Level = level;
        PropDefine = ResManager.Config.GetPropById(prop_id);
        if (PropDefine != null)
        {
            TargetArgs = PropDefine.TargetArgs;
            foreach (int action_id in PropDefine.ActionList)
            {
                PropActionDefine action = ResManager.Config.GetPropActionById(action_id);
                if (action != null)
                {
                    ActionList.Add(action);
                }
            }
        }
    }

    // a spent slot takes a new item in place, so the HUD's slot that holds this one charges and uses it
    public void TakeOver(PropItemData other)
    {
        ID = other.ID;
        PropID = other.PropID;
        Level = other.Level;
        PropDefine = other.PropDefine;
        TargetArgs = other.TargetArgs;
        ActionList = other.ActionList;
        Targets = other.Targets;
        CD = other.CD;
        TotalCd = other.TotalCd;
    }

    public bool IsCDReady
    {
        get { return CD <= Fix64.Zero; }
    }

    // the units at pos that targetArgs picks on the side's field; kept in Targets
    public List<Unit> FindTarget(FixVector2 pos, PropSide side, TargetArgs targetArgs, TargetArgs extendArgs)
    {
        Battle field = Battle;
        if (side == PropSide.Enemy && Battle.BattleInfo.OpponentBattle != null)
        {
            field = Battle.BattleInfo.OpponentBattle;
        }
        Targets = BattleFunc.FindTarget(field, field.Hero, targetArgs ?? extendArgs, Level, new List<Unit>(), false, pos);
        return Targets;
    }
}
