/*
 * Per-unit numbers on top of Body's position: level, model sizes from the model config, base
 * attack and crit values, and percent buff accumulators. The attack and crit getters combine the
 * buffs with the base values on every read, so nothing is cached. Status counters are raised once
 * per stacked effect, so a status holds while its count is above zero, as IsNoMiss shows. Derived
 * classes may override panel attack, height and move speed.
 */
using System;
using table;

/// <summary>
/// 单位属性：位置（Body）、模型尺寸、攻击数值，以及各种 buff 的累加值（百分比，Fix64）。
/// Unit.Prop is of this type; HeroProperty, MonsterProperty and TowerProperty derive from it.
/// Buffs add to and take from the *Buff fields; the derived values (MinAttack, MaxAttack, CritDamageRate...) read them.
/// </summary>
public class UnitProperty : Body
{
    protected Battle battle;
    protected Unit unit;

    /// <summary> 战斗内唯一 id（Actions 分配） </summary>
    public int ID;
    public int Level;
    public string Model = string.Empty;
    public ModelDefine ModelDefine;
    /// <summary> 普攻伤害类型 </summary>
    public DamageType DamageType = DamageType.Physic;

    #region buff 累加值（百分比）
    public Fix64 RangeBuff;
    public Fix64 SkillTriggerProbBuff;
    public Fix64 CritRateBuff;
    public Fix64 CritDamageRateBuff;
    public Fix64 AttackRateBuff;
    public Fix64 AttackValueBuff;
    public Fix64 SkillCDRateBuff;
    public Fix64 normalAttackCDRateBuff;
    public Fix64 buffTimeRate;
    public Fix64 debuffTimeRate;
    public Fix64 MinAttackRateBuff;
    public Fix64 MaxAttackPropRateBuff;
    public Fix64 ComboNormalAttackRate;
    public Fix64 ComboSkillRate;
    #endregion

    #region 状态计数（buff 叠加时 ++，移除时 --）
    public int Stun;
    public int Silence;
    public int NoMiss;
    public int ForbidAttack;
    #endregion

    /// <summary> 面板攻击力（未计 buff）；召唤塔会按召唤者的面板值改写 </summary>
    public Fix64 panelMinAttack;
    public Fix64 panelMaxAttack;
    /// <summary> 基础暴击率 / 暴击伤害（百分比） </summary>
    public Fix64 CritRate;
    public Fix64 CritDamage = (Fix64)100;

    protected Fix64 moveSpd;

    public UnitProperty(Battle battle, Unit unit, int level, string model)
    {
        this.battle = battle;
        this.unit = unit;
        Level = level;
        SetModel(model);
    }

    public void SetModel(string model)
    {
        // A null model becomes empty, and ModelDefine is looked up only for a non-empty name.
        // Without a ModelDefine, the size getters below return zero.
        Model = model ?? string.Empty;
        if (!string.IsNullOrEmpty(Model))
        {
            ModelDefine = ResManager.Config.GetModelByModel(Model);
        }
    }

    public Fix64 NormalAttackCDRateBuff { get { return normalAttackCDRateBuff; } set { normalAttackCDRateBuff = value; } }
    public Fix64 BuffTimeRate { get { return buffTimeRate; } set { buffTimeRate = value; } }
    public Fix64 DebuffTimeRate { get { return debuffTimeRate; } set { debuffTimeRate = value; } }

    public bool IsNoMiss { get { return NoMiss > 0; } }

    #region 模型尺寸
    /// <summary> 站立高度（飞行单位离地） </summary>
    public virtual Fix64 Height { get { return ModelDefine != null ? ModelDefine.Height : Fix64.Zero; } }
    public Fix64 Foot { get { return Fix64.Zero; } }
    public Fix64 Center { get { return ModelDefine != null ? ModelDefine.Center : Fix64.Zero; } }
    public Fix64 Head { get { return ModelDefine != null ? ModelDefine.Head : Fix64.Zero; } }

    /// <summary> 子弹发射点 </summary>
    public FixVector3 AttackPos
    {
        get
        {
            // The fire point is the position raised by the model's AttackPoint, or the position
            // itself without a model.
            Fix64 point = ModelDefine != null ? ModelDefine.AttackPoint : Fix64.Zero;
            return new FixVector3(Pos.x, Pos.y + point, Pos.z);
        }
    }

    /// <summary> 受击点：0 身体中心，1 脚下，2 头顶（与 AttachPos 顺序一致） </summary>
    public FixVector3 GetHitPos(int hitPoint)
    {
        Fix64 height;
        // Any hitPoint other than 1 or 2 falls back to the body centre.
        switch (hitPoint)
        {
            case 1:
                height = Foot;
                break;
            case 2:
                height = Head;
                break;
            default:
                height = Center;
                break;
        }
        return new FixVector3(Pos.x, Pos.y + height, Pos.z);
    }
    #endregion

    #region 攻击
    public virtual Fix64 PanelMinAttack { get { return panelMinAttack; } }
    public virtual Fix64 PanelMaxAttack { get { return panelMaxAttack; } }

    public Fix64 MinAttack
    {
        // Rate buffs add percent points to 100 before scaling, and the flat AttackValueBuff comes
        // last. For example, panel 200 with AttackRateBuff 20, MinAttackRateBuff 10 and
        // AttackValueBuff 5 gives 200 × 130 / 100 + 5 = 265.
        get { return PanelMinAttack * (100 + AttackRateBuff + MinAttackRateBuff) / 100 + AttackValueBuff; }
    }

    public Fix64 MaxAttack
    {
        get
        {
            // MinAttackRateBuff does not apply here, so the result is raised to MinAttack when
            // lower. For example, panel max 210 with the buffs above gives 257, which is lifted to
            // 265.
            Fix64 max = PanelMaxAttack * (100 + AttackRateBuff) / 100 + AttackValueBuff;
            Fix64 min = MinAttack;
            return max < min ? min : max;
        }
    }

    /// <summary> 一次攻击的伤害：在最小和最大攻击力之间由战斗随机数取值 </summary>
    public Fix64 Attack
    {
        get
        {
            Fix64 min = MinAttack;
            Fix64 max = MaxAttack;
            // When min and max are equal, min is returned without drawing from the battle's random
            // source.
            if (max <= min)
            {
                return min;
            }
            return battle.Random.Next(min, max);
        }
    }

    /// <summary> 暴击率（百分比） </summary>
    public Fix64 TotalCritRate { get { return CritRate + CritRateBuff; } }

    /// <summary> 暴击时的额外伤害（百分比） </summary>
    public Fix64 CritDamageRate { get { return CritDamage + CritDamageRateBuff; } }

    public virtual DamageType GetNormalDamageType()
    {
        return DamageType;
    }
    #endregion

    /// <summary> 移动速度（格子/秒） </summary>
    public virtual Fix64 MoveSpd
    {
        get { return moveSpd; }
        set { moveSpd = value; }
    }
}
