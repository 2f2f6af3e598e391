using System;
using System.Collections.Generic;
using table;

/// <summary>
/// 塔的赐福被动：每隔一段时间给范围内符合条件的其他塔加 buff。
/// ActionArgs: BuffID, BuffDuration (0 = until the next blessing). TestBuff tells whether a tower would be blessed
/// (BattleInput draws the blessing links with it, also for the tower being dragged).
/// </summary>
public class TowerBuffSkill : PassiveSkillAction
{
    public TowerBuffSkill()
    {
    }

    public bool TestBuff(Tower tower)
    {
        if (tower == null || tower == unit || tower.IsDead || unit.IsDead)
        {
            return false;
        }
        var targetArgs = ActionDefine.TargetArgs;
        if (!tower.IsMatchTags(targetArgs, unit))
        {
            return false;
        }
        if (targetArgs == null)
        {
            return true;
        }
        return BattleFunc.IsInRange(battle.Map, unit.Prop.Pos.ToFixVector2(), tower, targetArgs, Level, (unit.Prop.RangeBuff / 100) + 1);
    }

    public override void OnUpdateAction()
    {
        if (IsDead || unit.IsDead || passiveSkill.IsDead)
        {
            return;
        }
        battle.BattleTimer.TimeOut(Interval, OnUpdateAction);
        var tower = unit as Tower;
        if (tower != null && !tower.IsStartWork)
        {
            return;
        }
        int buffID = (int)(long)ActionArgs[0];
        Fix64 duration = ActionArgs[1] > Fix64.Zero ? ActionArgs[1] : Interval + BattleDefine.FrameLen;
        var towers = new List<Unit>(battle.Towers);
        foreach (var t in towers)
        {
            if (TestBuff(t as Tower))
            {
                t.BuffManager.AddBuff(unit, buffID, duration, Level, Fix64.Zero);
            }
        }
    }
}
