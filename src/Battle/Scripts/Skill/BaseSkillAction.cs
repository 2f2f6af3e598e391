/*
 * Shared base for skill actions. It holds the caster, the battle and the action's four arguments
 * read at one level. It gives derived actions helpers for per-level arguments, the trigger chance
 * and the units an action applies to. A derived constructor fills ActionArgs from GetLevelArgs and
 * its chance from GetTriggerProb before the action is used.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 技能动作基类：主动技能动作和被动技能动作共用的施法者、战场和按等级取好的动作参数。
/// Actions.DoSkillAction reads ActionArgs; HeroFeature may rescale them when the action is inited.
/// </summary>
public class BaseSkillAction
{
    public Battle battle;
    public Unit unit;
    /// <summary> ActionArgs1..4 在本等级的取值 </summary>
    public Fix64[] ActionArgs = new Fix64[4];

    /// <summary>
    /// Returns one value per list passed, in the same order, so the array length follows the
    /// argument count and not the four slots ActionArgs starts with.
    /// </summary>
    protected static Fix64[] GetLevelArgs(int level, params List<Fix64>[] args)
    {
        var ret = new Fix64[args.Length];
        for (int i = 0; i < args.Length; i++)
        {
            ret[i] = BattleFunc.GetArg<Fix64>(args[i], level);
        }
        return ret;
    }

    /// <summary> 触发概率（百分比）；配置为空时必定触发 </summary>
    protected static Fix64 GetTriggerProb(List<Fix64> probs, int level)
    {
        // A null or empty probability list gives 100, which callers treat as a certain trigger.
        if (probs == null || probs.Count == 0)
        {
            return (Fix64)100;
        }
        return BattleFunc.GetArg<Fix64>(probs, level);
    }

    /// <summary> 按动作自己的目标条件从技能目标里（或以它们为中心）选出作用目标 </summary>
    protected List<Unit> SelectTargets(table.TargetArgs targetArgs, int level, List<Unit> skillTargets, FixVector2 firePos)
    {
        if (skillTargets == null)
        {
            skillTargets = new List<Unit>();
        }
        if (targetArgs == null)
        {
            return new List<Unit>(skillTargets);
        }
        // Only kinds other than Target and Caster can take the two early returns below; Target and
        // Caster always go on to FindTarget.
        bool areaSearch = targetArgs.Target != table.TargetType.Target && targetArgs.Target != table.TargetType.Caster;
        if (areaSearch && (targetArgs.TeamList == null || targetArgs.TeamList.Count == 0))
        {
            // 没有配置自己的选取条件：作用于技能的目标
            return new List<Unit>(skillTargets);
        }
        // An area centred on the skill's target has nothing to centre on when there are no skill
        // targets, so the result is empty.
        if (areaSearch && targetArgs.Center == table.TargetType.Target && skillTargets.Count == 0)
        {
            return new List<Unit>();
        }
        // FindTarget gets a new list built from skillTargets, so anything it does to that list
        // stays off the caller's list.
        return BattleFunc.FindTarget(battle, unit, targetArgs, level, new List<Unit>(skillTargets), false, firePos);
    }
}
