/*
 * Runs one action of a passive skill. Init takes the level's arguments and trigger chance from the
 * define. Create then hooks the action to its trigger: a repeating BattleTimer timeout, the
 * monster's OnAttacked event, the unit's OnDead event, or one immediate run. Normal-attack hits
 * arrive from outside through OnNormalAttackLand. Every trigger ends in DoAction, which rolls the
 * chance, picks targets and calls battle.Actions.DoSkillAction once per target. Destroy sets
 * IsDead, which every later trigger checks.
 */
using System;
using System.Collections.Generic;
using table;

/// <summary>
/// 被动技能的一个动作。PassiveSkill 按动作配置的 SkillAction 名字找同名子类（AlertSkill、CoolBloodSkill、
/// DamageSlowSkill、LifeProtect、TowerBuffSkill），没有就用本类，由 Actions.DoSkillAction 执行通用动作。
/// PassiveTriggerTime (tabtoy enum, read by number): 0 = when the unit's normal attack lands (on the unit hit),
/// 1 = every UpdateInterval, 2 = once when created, 3 = when the unit is attacked, 4 = when the unit dies.
/// A positive UpdateInterval also runs OnUpdateAction on that interval.
/// </summary>
public class PassiveSkillAction : BaseSkillAction
{
    public const int TriggerOnNormalAttackLand = 0;
    public const int TriggerOnInterval = 1;
    public const int TriggerOnCreate = 2;
    public const int TriggerOnAttacked = 3;
    public const int TriggerOnDead = 4;

    public PassiveSkill passiveSkill;
    public PassiveSkillActionDefine ActionDefine;
    public int Level;
    /// <summary> 触发概率（百分比） </summary>
    public Fix64 SkillTriggerProp;
    public bool IsDead;

    public PassiveSkillAction()
    {
    }

    /// <summary>
    /// Must run before Create, which reads ActionDefine, battle and unit; battle and unit come from
    /// the owning PassiveSkill.
    /// </summary>
    public void Init(PassiveSkill passiveSkill, PassiveSkillActionDefine actionDefine, int level)
    {
        this.passiveSkill = passiveSkill;
        battle = passiveSkill.battle;
        unit = passiveSkill.unit;
        ActionDefine = actionDefine;
        Level = level;
        ActionArgs = GetLevelArgs(level, actionDefine.ActionArgs1, actionDefine.ActionArgs2, actionDefine.ActionArgs3, actionDefine.ActionArgs4);
        SkillTriggerProp = GetTriggerProb(actionDefine.TriggerProbability, level);
    }

    public int TriggerTime
    {
        get { return (int)ActionDefine.PassiveTriggerTime; }
    }

    /// <summary> 生效：按触发时机挂上定时器或事件 </summary>
    public virtual void Create()
    {
        // Any positive UpdateInterval starts the ticking, whatever the trigger time. For example,
        // an on-create action with interval 5 runs at creation and then every 5.
        if (ActionDefine.UpdateInterval > Fix64.Zero || TriggerTime == TriggerOnInterval)
        {
            battle.BattleTimer.TimeOut(Interval, OnUpdateAction);
        }
        // Only a Monster exposes OnAttacked, so on any other unit trigger 3 never fires.
        if (TriggerTime == TriggerOnAttacked && unit is Monster)
        {
            (unit as Monster).OnAttacked += OnAttacked;
        }
        if (TriggerTime == TriggerOnDead)
        {
            unit.OnDead += OnUnitDead;
        }
        if (TriggerTime == TriggerOnCreate)
        {
            DoAction();
        }
    }

    /// <summary> 失效：撤掉事件，定时器在下一次到期时停下 </summary>
    public virtual void Destroy()
    {
        // A second call returns at once.
        if (IsDead)
        {
            return;
        }
        IsDead = true;
        if (unit is Monster)
        {
            (unit as Monster).OnAttacked -= OnAttacked;
        }
        // This is done whatever the trigger time; removing a handler that was never added leaves a
        // C# event unchanged.
        unit.OnDead -= OnUnitDead;
    }

    protected Fix64 Interval
    {
        // An interval trigger with UpdateInterval 0 or less ticks every 1.
        get { return ActionDefine.UpdateInterval > Fix64.Zero ? ActionDefine.UpdateInterval : Fix64.One; }
    }

    /// <summary> 定时触发 </summary>
    public virtual void OnUpdateAction()
    {
        // Destroy does not cancel the pending timeout; the chain ends here, because a new timeout
        // is scheduled only while all three are alive.
        if (IsDead || unit.IsDead || passiveSkill.IsDead)
        {
            return;
        }
        // The first run comes one interval after Create, not at Create; with interval 2 it runs at
        // 2, 4, 6 and so on.
        battle.BattleTimer.TimeOut(Interval, OnUpdateAction);
        DoAction();
    }

    /// <summary> 单位的普攻命中 </summary>
    public virtual void OnNormalAttackLand(Unit target, Fix64 damage)
    {
        // Only trigger-0 actions react, with the unit that was hit as the option target.
        if (TriggerTime == TriggerOnNormalAttackLand)
        {
            DoAction(new List<Unit> { target });
        }
    }

    private void OnAttacked(Unit source)
    {
        // The attacker becomes the option target when known; otherwise target selection works from
        // the owner alone.
        if (source != null)
        {
            DoAction(new List<Unit> { source });
        }
        else
        {
            DoAction();
        }
    }

    private void OnUnitDead(Unit deadUnit)
    {
        if (!IsDead)
        {
            DoAction(new List<Unit> { deadUnit });
        }
    }

    public void DoAction()
    {
        DoAction(null);
    }

    /// <summary>
    /// 执行：掷触发概率，按动作的目标条件选目标（默认以施法者为中心），对每个目标执行 Actions.DoSkillAction
    /// </summary>
    public void DoAction(List<Unit> optionTargets)
    {
        // && binds tighter than ||, so an on-death action still runs after its owner died; every
        // other trigger stops then.
        if (IsDead || unit.IsDead && TriggerTime != TriggerOnDead)
        {
            return;
        }
        // A chance of 100 or more skips the roll; a chance of 30 runs IsHit(30).
        if (SkillTriggerProp < (Fix64)100 && !battle.Random.IsHit(SkillTriggerProp))
        {
            return;
        }
        // Untargeted actions apply to the caster itself.
        if (!ActionDefine.NeedTarget)
        {
            battle.Actions.DoSkillAction(unit, unit, this);
            return;
        }
        List<Unit> targets;
        var targetArgs = ActionDefine.TargetArgs;
        if (targetArgs == null)
        {
            // With no target arguments, the action hits a copy of the option targets, or else the
            // owner.
            targets = optionTargets != null ? new List<Unit>(optionTargets) : new List<Unit> { unit };
        }
        else if (optionTargets == null && targetArgs.Target == TargetType.Target)
        {
            // A Target-type action needs a unit handed over by the trigger; create and interval
            // triggers supply none, so nothing happens.
            targets = new List<Unit>();
        }
        else
        {
            targets = SelectTargets(targetArgs, Level, optionTargets != null ? optionTargets : new List<Unit>(), unit.Prop.Pos.ToFixVector2());
            if (optionTargets == null && targets.Count == 0 && (targetArgs.TeamList == null || targetArgs.TeamList.Count == 0))
            {
                // 没有配置选取条件的被动作用于自己
                targets.Add(unit);
            }
        }
        for (int i = 0; i < targets.Count; i++)
        {
            // Dead targets are skipped, except the owner itself, so an on-death action aimed at
            // the owner still applies.
            if (targets[i].IsDead && targets[i] != unit)
            {
                continue;
            }
            battle.Actions.DoSkillAction(unit, targets[i], this);
        }
    }
}
