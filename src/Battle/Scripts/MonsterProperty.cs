/*
 * Holds a battle monster's stats. Max HP is the table HP times the wave growth, raised by a
 * percent buff. Defense and dodge rates are clamped to 0..100. Move speed is scaled by summed
 * ratio buffs and can be capped. AddSpdBuff and RemoveSpdBuff adjust the ratio and make the
 * monster re-announce its speed; a removal must pass the same rate that was added.
 */
using System;
using table;

/// <summary>
/// 怪物属性：血量（按波次成长）、防御、闪避、移动速度与减速/击退/折返。
/// </summary>
public class MonsterProperty : UnitProperty
{
    public MonsterDefine MonsterDefine;
    public Fix64 HpGrowUp;
    public Fix64 GoldGrowUp;

    public Fix64 HP;
    private Fix64 baseMaxHP;
    /// <summary> 最大血量加成（百分比） </summary>
    public Fix64 HPRateBuff;

    /// <summary> 走哪条支路（Way2/Way3 的下标） </summary>
    public int Way;
    /// <summary> 出生在给定位置而不是路上 </summary>
    public bool UseSpawnPos;
    /// <summary> 折返计数（>0 时往回走） </summary>
    public int goingBack;
    /// <summary> 击退速度 </summary>
    public Fix64 Knockback;

    public Fix64 PDEFRateBuff;
    public Fix64 MDEFRateBuff;
    public Fix64 MissRateBuff;
    public Fix64 HealRateBuff;
    public Fix64 GoldRateBuff;
    public Fix64 IgnorePDEFRate;
    public Fix64 IgnoreMDEFRate;
    /// <summary> 速度上限（面板速度的百分比），0 为不限 </summary>
    public Fix64 SpeedLimitRate;

    private Fix64 spdBuff;

    public MonsterProperty(Battle battle, Monster monster, int level, MonsterDefine monsterDefine, string model, Fix64 hpGrowUp, Fix64 goldGrowUp)
        : base(battle, monster, level, model)
    {
        MonsterDefine = monsterDefine;
        HpGrowUp = hpGrowUp;
        GoldGrowUp = goldGrowUp;
        baseMaxHP = (Fix64)monsterDefine.HP * hpGrowUp;
        // Floored at 1 so a monster never spawns with 0 HP, e.g. when table HP 1 meets growth 0.5.
        if (baseMaxHP < Fix64.One)
        {
            baseMaxHP = Fix64.One;
        }
        // HP starts at the base, not at MaxHP, because HPRateBuff is still at its default here.
        HP = baseMaxHP;
        panelMinAttack = (Fix64)monsterDefine.Damage;
        panelMaxAttack = (Fix64)monsterDefine.Damage;
        moveSpd = monsterDefine.MoveSpeed;
    }

    public Fix64 MaxHP
    {
        // HPRateBuff is a percent: base 200 with +50 gives 300. Changing the buff moves only the
        // cap, never the current HP.
        get { return baseMaxHP * (100 + HPRateBuff) / 100; }
    }

    /// <summary> 剩余血量（万分比，与 TargetArgs.HPPercent 同单位） </summary>
    public Fix64 HPPercent
    {
        get
        {
            Fix64 max = MaxHP;
            // Example: HP 150 of max 300 gives 5000; a max of zero or below gives 0 instead of
            // dividing.
            return max > Fix64.Zero ? HP * 10000 / max : Fix64.Zero;
        }
    }

    public bool IsGoingBack { get { return goingBack > 0; } }

    public Fix64 PanelPDEFRate { get { return (Fix64)MonsterDefine.PDEF; } }
    public Fix64 PanelMDEFRate { get { return (Fix64)MonsterDefine.MDEF; } }
    /// <summary> 物理/魔法防御（减伤百分比，0~100） </summary>
    public Fix64 PDEFRate { get { return BattleFunc.Clamp(PanelPDEFRate + PDEFRateBuff, Fix64.Zero, (Fix64)100); } }
    public Fix64 MDEFRate { get { return BattleFunc.Clamp(PanelMDEFRate + MDEFRateBuff, Fix64.Zero, (Fix64)100); } }
    /// <summary> 闪避率（百分比） </summary>
    public Fix64 MissRate { get { return BattleFunc.Clamp(MissRateBuff, Fix64.Zero, (Fix64)100); } }

    public Fix64 PanelMoveSpd { get { return moveSpd; } }

    public override Fix64 MoveSpd
    {
        get
        {
            // spdBuff is a ratio summed from all active buffs: two -0.3 slows give 1 - 0.6, so
            // speed 10 becomes 4; below zero the speed stops at 0.
            Fix64 spd = moveSpd * (1 + spdBuff);
            if (spd < Fix64.Zero)
            {
                spd = Fix64.Zero;
            }
            // The cap is a percent of panel speed, applied after buffs: with SpeedLimitRate 50,
            // speed 10 stays at most 5 even under haste.
            if (SpeedLimitRate > Fix64.Zero)
            {
                Fix64 limit = moveSpd * SpeedLimitRate / 100;
                if (spd > limit)
                {
                    spd = limit;
                }
            }
            return spd;
        }
        // Writes the panel speed; buffs and the cap still apply whenever it is read.
        set { moveSpd = value; }
    }

    /// <summary> 速度加成（比例，-0.3 为减速 30%） </summary>
    public void AddSpdBuff(Fix64 rate)
    {
        spdBuff += rate;
        (unit as Monster).DispatchSpeedChanged();
    }

    public void RemoveSpdBuff(Fix64 rate)
    {
        spdBuff -= rate;
        (unit as Monster).DispatchSpeedChanged();
    }

    public override DamageType GetNormalDamageType()
    {
        // Monster normal attacks are always physical.
        return DamageType.Physic;
    }
}
