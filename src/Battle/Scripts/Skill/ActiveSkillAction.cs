using System;
using System.Collections.Generic;
using table;

/// <summary>
/// 主动技能的一个动作（伤害、加 buff、召唤……由 Actions.DoSkillAction 执行）。
/// TriggerTime (tabtoy enum, read by number): 0 = when the skill fires (on the bullet's hit when the skill has one),
/// 1 = when the skill starts, 2 = when the skill ends.
/// </summary>
public class ActiveSkillAction : BaseSkillAction
{
    public const int TriggerOnFire = 0;
    public const int TriggerOnStart = 1;
    public const int TriggerOnEnd = 2;

    public ActiveSkill activeSkill;
    public ActiveSkillActionDefine ActionDefine;
    public int Level;
    /// <summary> 闪电链等子弹已经跳过的次数 </summary>
    public int BulletJumpCount;
    /// <summary> 触发概率（百分比） </summary>
    public Fix64 SkillTriggerProp;

    public ActiveSkillAction(ActiveSkill activeSkill, int actionID, int level)
    {
        this.activeSkill = activeSkill;
        battle = activeSkill.battle;
        unit = activeSkill.unit;
        Level = level;
        ActionDefine = ResManager.Config.GetActiveSkillActionByid(actionID);
        ActionArgs = GetLevelArgs(level, ActionDefine.ActionArgs1, ActionDefine.ActionArgs2, ActionDefine.ActionArgs3, ActionDefine.ActionArgs4);
        SkillTriggerProp = GetTriggerProb(ActionDefine.TriggerProbability, level);
    }

    public int TriggerTime
    {
        get { return (int)ActionDefine.TriggerTime; }
    }

    /// <summary> 作用于技能当前的目标 </summary>
    public void DoAction()
    {
        DoAction(activeSkill.Targets);
    }

    public void DoAction(List<Unit> skillTargets)
    {
        if (unit.IsDead)
        {
            return;
        }
        if (SkillTriggerProp < (Fix64)100 && !battle.Random.IsHit(SkillTriggerProp))
        {
            return;
        }
        var targets = SelectTargets(ActionDefine.TargetArgs, Level, skillTargets, activeSkill.FirePos);
        if (!ActionDefine.NeedTarget)
        {
            battle.Actions.DoSkillAction(unit, targets.Count > 0 ? targets[0] : unit, this);
            return;
        }
        for (int i = 0; i < targets.Count; i++)
        {
            if (targets[i].IsDead)
            {
                continue;
            }
            battle.Actions.DoSkillAction(unit, targets[i], this);
        }
    }
}
