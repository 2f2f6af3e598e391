/*
 * Tower-specific properties. From the tower define at a given level, it fills panel attack, crit
 * and damage type, and it takes the initial spent gold from the battle's build cost. It also
 * answers whether tech still allows an upgrade, and it derives the normal attack's range from that
 * skill's config.
 */
using System;
using table;

/// <summary>
/// 塔属性：配置、所占格子、花费、射程与面板攻击力。
/// </summary>
public class TowerProperty : UnitProperty
{
    public TowerDefine TowerDefine;
    /// <summary> 塔的序号（玩家输入的出售/升级按它找塔） </summary>
    public int TowerID;
    public BattleGrid GridPos;
    /// <summary> 已花费的金币（出售时按比例退还，升级时累加） </summary>
    public Fix64 CostGold;

    public TowerProperty(Battle battle, Tower tower, TowerDefine towerDefine, int level)
        : base(battle, tower, level, towerDefine.Model)
    {
        TowerDefine = towerDefine;
        panelMinAttack = (Fix64)towerDefine.GetAttackMinByLevel(level);
        panelMaxAttack = (Fix64)towerDefine.GetAttackMaxByLevel(level);
        CritRate = (Fix64)towerDefine.CritRate;
        CritDamage = (Fix64)towerDefine.CritDamage;
        DamageType = towerDefine.DamageType;
        CostGold = battle.BattleProperty.GetBuildCost(towerDefine);
    }

    /// <summary> 科技允许的最高等级还没到，并且有下一级 </summary>
    public bool CanUpgrade
    {
        get
        {
            // UpgradeTo of -1 or 0 means there is no next tier, whatever tech allows.
            if (TowerDefine.UpgradeTo == -1 || TowerDefine.UpgradeTo == 0)
            {
                return false;
            }
            return TowerDefine.Level < battle.BattleTech.GetTowerMaxLevel(TowerDefine.TowerType);
        }
    }

    /// <summary> 普攻范围（格子，半径） </summary>
    public Fix64 Range
    {
        get
        {
            // No normal attack id, or an id missing from config, gives range zero.
            if (TowerDefine.NormalAttack == 0)
            {
                return Fix64.Zero;
            }
            var define = ResManager.Config.GetActiveSkillByid(TowerDefine.NormalAttack);
            if (define == null)
            {
                return Fix64.Zero;
            }
            // R1 at this level is divided by 200 and scaled by the percent range buff. For
            // example, R1 400 with RangeBuff 50 gives 400 / 200 × 1.5 = 3.
            return (Fix64)define.TargetArgs.GetR1ByLevel(Level) / 200 * (RangeBuff / 100 + 1);
        }
    }
}
