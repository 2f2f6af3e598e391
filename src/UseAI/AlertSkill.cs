/*
 * A passive skill that polls for targets every UpdateInterval and buffs its own unit once for each
 * target that has newly come into range.
 */
using System.Collections.Generic;

public class AlertSkill : PassiveSkillAction
{
    public AlertSkill()
    { }

    public List<Unit> InRange = new List<Unit>();
    public override void OnUpdateAction()
    {
        if (unit.IsDead || passiveSkill.IsDead)
        {
            return;
        }
        // Rescheduled before the scan; the loop stops for good once the unit or the skill is dead.
        battle.BattleTimer.TimeOut(ActionDefine.UpdateInterval, OnUpdateAction);
        var unitList = BattleFunc.FindTarget(battle, unit, ActionDefine.TargetArgs, Level);
        foreach (var item in unitList)
        {
            if (!InRange.Contains(item))
            {
                //刚进入范围
                var buffId = (int)ActionDefine.ActionArgs1[0];
                var buffDuration = ActionArgs[1];
                unit.BuffManager.AddBuff(unit, buffId, buffDuration, Level);
            }
        }
        // Replaced on every tick, so a target that leaves and comes back triggers the buff again.
        InRange = unitList;
    }
}
