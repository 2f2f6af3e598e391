/*
 * The basic attack, run as an active skill. Each start rolls a crit from the caster's total crit
 * rate before the base skill starts. Each landed hit goes first to this attack's own subscribers
 * and then to the caster's passive skills.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 普通攻击：一种主动技能，每次出手掷一次暴击，命中时通知被动技能（冷血、减速伤害……）
/// </summary>
public class NormalAttack : ActiveSkill
{
    /// <summary> 上一次普攻造成的伤害（“以普攻伤害为基础”的动作读它） </summary>
    public Fix64 Damage;
    public bool IsCrit;

    public event Action<Unit, Fix64> OnNormalAttackLand;

    public NormalAttack(Unit unit, int skillID, int level)
        : base(unit, skillID, level)
    {
    }

    /// <summary>
    /// Normal attacks scale their cooldown by the separate normal-attack CD buff instead of the
    /// skill one.
    /// </summary>
    protected override Fix64 CDSpeedBuff
    {
        get { return unit.Prop.NormalAttackCDRateBuff; }
    }

    public override void StartSkill(object[] args)
    {
        IsCrit = battle.Random.IsHit(unit.Prop.TotalCritRate);
        base.StartSkill(args);
    }

    public void DispatchNormalAttackLand(Monster target, Fix64 damage)
    {
        if (OnNormalAttackLand != null)
        {
            OnNormalAttackLand(target, damage);
        }
        unit.DispatchNormalAttackLand(target, damage);
    }
}
