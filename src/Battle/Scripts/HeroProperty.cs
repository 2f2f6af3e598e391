/*
 * Holds a battle hero's numbers: life and shield, action points, skill cooldown and attack. They
 * are read from the hero table row at the hero's level and star. Without battle info the hero
 * starts at level 1 and star 0. A level below 1 is raised to 1 before any stat is looked up.
 * Move-point changes go through a setter that notifies the battle events only on a real change.
 */
using System;
using table;

/// <summary>
/// 英雄属性：生命、护盾、行动点、技能公共冷却，以及按等级/星级的攻击力。
/// </summary>
public class HeroProperty : UnitProperty
{
    public HeroDefine HeroDefine;
    public int Star;

    /// <summary> 生命（基地血量），BattleEvent.DispatchLifeChanged(ref Life, ...) 会改写它 </summary>
    public int Life;
    public int MaxLife;
    /// <summary> 护盾：先于生命扣除 </summary>
    public int Shield;
    /// <summary> 减伤：单次伤害大于 ProtectionMin 时减去 Protection，但不低于 ProtectionMin </summary>
    public int Protection;
    public int ProtectionMin;
    /// <summary> 每波额外恢复的行动点 </summary>
    public int MPRecover;
    /// <summary> 本次移动规划前的行动点（取消移动时恢复） </summary>
    public int OrigalMovePoint;
    /// <summary> 能否自由行走 </summary>
    public bool Moveable = true;
    /// <summary> 英雄技能的公共冷却 </summary>
    public Fix64 SkillCD;
    /// <summary> 当前波的血量成长（英雄技能伤害随之放大） </summary>
    public Fix64 WaveHPGrowUP = Fix64.One;

    private int movePoint;

    public HeroProperty(Battle battle, Hero hero, BattleInfo.Hero heroInfo, HeroDefine heroDefine)
        : base(battle, hero, heroInfo != null ? heroInfo.Level : 1, heroDefine.Model)
    {
        HeroDefine = heroDefine;
        Star = heroInfo != null ? heroInfo.Star : 0;
        // Clamped before the lookups below, so life and attack are always read for level 1 or
        // higher.
        if (Level < 1)
        {
            Level = 1;
        }
        MaxLife = heroDefine.GeLifeByLevel(Level, Star);
        Life = MaxLife;
        // An InitMovePoint of -1 in the battle setup means no override, so the hero table value is
        // used. This writes the field directly, so no move-point event fires during construction.
        movePoint = battle.BattleProperty.InitMovePoint != -1 ? battle.BattleProperty.InitMovePoint : heroDefine.MovePoint;
        OrigalMovePoint = movePoint;
        panelMinAttack = heroDefine.GetAttackMinByLevel(Level, Star);
        panelMaxAttack = heroDefine.GetAttackMaxByLevel(Level, Star);
        DamageType = heroDefine.DamageType;
        moveSpd = heroDefine.MoveSpeed;
    }

    /// <summary> 行动点：改变时通知界面 </summary>
    public int MovePoint
    {
        get { return movePoint; }
        set
        {
            // Setting the same value does nothing, so listeners hear only real changes.
            if (movePoint == value)
            {
                return;
            }
            movePoint = value;
            battle.BattleEvent.DispatchMovePointChanged(movePoint);
        }
    }

    /// <summary> 普攻范围（格子） </summary>
    public Fix64 Range
    {
        get
        {
            if (HeroDefine.NormalAttack == 0)
            {
                return Fix64.Zero;
            }
            var define = ResManager.Config.GetActiveSkillByid(HeroDefine.NormalAttack);
            if (define == null)
            {
                return Fix64.Zero;
            }
            // No normal attack (0) or a missing skill row gives range 0. Otherwise the skill's R1
            // at this level is divided by 200 and scaled by RangeBuff; with no RangeBuff, an R1 of
            // 400 gives a range of 2.
            return (Fix64)define.TargetArgs.GetR1ByLevel(Level) / 200 * (RangeBuff / 100 + 1);
        }
    }
}
