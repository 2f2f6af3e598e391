/*
 * Declares plain data holders that configuration-table rows are loaded into for battle code: a
 * cross-table reference, camera-shake settings, a battle setup row, target-query arguments and
 * buff arguments. Most columns appear twice, once as the raw string read from the table and once
 * as a per-level list. Each level getter reads only the list, handing it and the level to
 * BattleFunc.GetArg, so its result follows the list contents and never the string. TargetArgs can
 * be cloned through its copy constructor, so one holder's lists can be changed without touching
 * another's. No method here parses a string column or keeps shared state.
 */
using System;
using System.Collections.Generic;

namespace table
{
    /// <summary>
    /// 通用的索引类，用于通过目标ID引用配置表中的字段
    /// </summary>
    public class Ref
    {
        /// <summary> 配置表类型 </summary>
        public TableType Table = default(TableType);
        /// <summary> 索引目标的ID，比如某个技能id </summary>
        public int ID = default(int);
        /// <summary> 索引到目标之后处理字符串的标记 </summary>
        public string Token = string.Empty;
        /// <summary> 目标字段名 </summary>
        public string Field = string.Empty;
        /// <summary> 通过索引找到字符串后，解析出来会乘一个系数 </summary>
        public int Factor = 1;
    }

    /// <summary>
    /// 对单位的镜头产生共鸣抖动表现。用于技能、buff、攻防差异等方面
    /// </summary>
    public class CameraShake
    {
        /// <summary> 散射次数 </summary>
        public int NumShake = default(int);
        /// <summary> 散射距离（摄像机距离的倍率）万分比 </summary>
        public int Distance = default(int);
        /// <summary> 单程耗时（毫秒） </summary>
        public int Speed = default(int);
        /// <summary> 弹出剔除（万分比 </summary>
        public int Decay = default(int);
    }
    
    /// <summary>
    /// Holds a battle setup row in two forms: five string list columns next to four typed
    /// collections. The class has no method that ties the two forms together.
    /// </summary>
    public class BattleConfig 
    {
        /// <summary>战斗开始第一英雄</summary>
        public int FirstHero = default(int);
        /// <summary>可用英雄列表</summary>
        public string Heroes = string.Empty;
        /// <summary>可用英雄特征列表</summary>
        public string HeroesFeature = string.Empty;
        /// <summary>可用科技列表</summary>
        public string Tech = string.Empty;
        /// <summary>可用塔列表</summary>
        public string Tower = string.Empty;
        /// <summary>可用消耗品列表</summary>
        public string Prop = string.Empty;

        /// <summary>
        /// m_heroes, m_techs, m_towers and m_props have no initializer, so they stay null until
        /// code outside this class assigns them. Check for null before reading them from a freshly
        /// created instance.
        /// </summary>
        public Dictionary<int, HeroModel> m_heroes;
        public Dictionary<int, int> m_techs;
        public List<int> m_towers;
        public Dictionary<int, int> m_props;
    }

    /// <summary>
    /// 目标查询相关的配置表信息项
    /// </summary>
    public class TargetArgs
    {
        /// <summary> r1支持多行配置 </summary>
        public List<int> R1List;
        /// <summary> 标签（带OR条件）支持多行配置 </summary>
        public List<int> TagsList;
        /// <summary> 标签（申明不选取）支持多行配置 </summary>
        public List<int> ExceptTagsList;
        /// <summary> 队伍（带OR条件）支持多行配置 </summary>
        public List<int> TeamList;

        /// <summary>目标类型</summary>
        public TargetType Target = default(TargetType);
        /// <summary>复合型目标类型：中心点类型</summary>
        public TargetType Center = default(TargetType);
        /// <summary>位置筛选条件类型</summary>
        public TargetRangeType RangeType = default(TargetRangeType);
        /// <summary>目标筛选条件类型</summary>
        public TargetRule Rule = default(TargetRule);
        /// <summary>作用范围</summary>
        public string R1 = string.Empty;
        /// <summary>作用范围</summary>
        public int R2 = default(int);

        /// <summary>标签（带OR条件）</summary>
        public string Tags = string.Empty;
        /// <summary>标签（申明不选取）</summary>
        public string ExceptTags = string.Empty;
        /// <summary>队伍（带OR条件）</summary>
        public string Team = string.Empty;

        /// <summary>替代原有目标选取结果列表数量作用</summary>
        public int Count = default(int);

        /// <summary>剩余血量比例（万分比</summary>
        public int HPPercent = default(int);


        /// <summary> 构造函数 </summary>
        public TargetArgs() { }
        /// <summary> 拷贝构造-Deep Copy </summary>
        /// <param name="targetArgs"></param>
        public TargetArgs(TargetArgs targetArgs)
        {
            // Enum, int and string fields are copied by assignment. Because strings are immutable,
            // sharing a string reference cannot let either instance change the other's text.
            Target = targetArgs.Target;
            Center = targetArgs.Center;
            RangeType = targetArgs.RangeType;
            Rule = targetArgs.Rule;
            R1 = targetArgs.R1;
            R2 = targetArgs.R2;
            Tags = targetArgs.Tags;
            ExceptTags = targetArgs.ExceptTags;
            Team = targetArgs.Team;
            Count = targetArgs.Count;
            HPPercent = targetArgs.HPPercent;

            // Deep Copy
            R1List = new List<int>(targetArgs.R1List);
            // These four list copies, starting with R1List above, each build a new List<int> with
            // the same elements, so adding to or removing from the copy leaves the source lists
            // untouched. All four source lists must be non-null: List<T>(IEnumerable<T>) throws
            // ArgumentNullException on null, and the parameterless constructor leaves all four
            // lists null.
            TagsList = new List<int>(targetArgs.TagsList);
            ExceptTagsList = new List<int>(targetArgs.ExceptTagsList);
            TeamList = new List<int>(targetArgs.TeamList);
        }

        /// <summary> 获取指定等级解构后的r1参数 </summary>
        public int GetR1ByLevel(int level)
        {
            // Reads only R1List and never the R1 string, so the returned value follows whatever
            // R1List was filled with. The level is passed to BattleFunc.GetArg unchanged.
            return BattleFunc.GetArg<int>(R1List, level);
        }
    }
    /// <summary>
    /// Buff特殊效果和基础数值
    /// </summary>
    public class BuffArgs
    {
        /// <summary>毒伤类型</summary>
        public DamageType PoisonType = default(DamageType);
        /// <summary>击退</summary>
        public bool Goback = default(bool);
        /// <summary>眩晕</summary>
        public bool Stun = default(bool);
        /// <summary>沉默</summary>
        public bool Silence = default(bool);
        /// <summary>必中</summary>
        public bool NoMiss = default(bool);
        /// <summary>禁止攻击</summary>
        public bool ForbidAttack = default(bool);
        /// <summary>持续毒火伤害</summary>
        public List<Fix64> PoisonDamageList;
        /// <summary>攻击时持续掉血</summary>
        public List<Fix64> AttackPoisonDamageList;
        /// <summary>速度</summary>
        public List<Fix64> SpeedList;
        /// <summary>作用范围</summary>
        public List<Fix64> RangeList;
        /// <summary>释放技能概率</summary>
        public List<Fix64> SkillTriggerProbList;
        /// <summary>攻速</summary>
        public List<Fix64> AttackRateList;

        /// <summary>额外的攻击伤害</summary>
        public List<Fix64> AttackValueList;

        /// <summary>额外暴击伤害</summary>
        public List<Fix64> CritRateList;

        /// <summary>额外暴击伤害</summary>
        public List<Fix64> CritDamageRateList;

        /// <summary>施法速度增加百分比</summary>
        public List<Fix64> SkillCDRateList;

        /// <summary> BUFF持续时间增加百分比 </summary>
        public List<Fix64> BuffTimeRateList;

        /// <summary> DEBUFF持续时间减少百分比 </summary>
        public List<Fix64> DebuffTimeRateList;

        /// <summary> 治疗率，包括共用和专用技能 </summary>
        public List<Fix64> HealRateList;

        /// <summary> 普通攻击cd增加百分比 </summary>
        public List<Fix64> NoramlAttackCDRateList;

        /// <summary>物理防御</summary>
        public List<Fix64> PDEFRateList;

        /// <summary>魔法防御</summary>
        public List<Fix64> MDEFRateList;

        /// <summary>伤害值最小值类增益</summary>
        public List<Fix64> MinAttackValueRateList;

        /// <summary>伤害值最大值类增益</summary>
        public List<Fix64> MaxAttackPropRateList;

        /// <summary> 无视目标STR(力) </summary>
        public List<Fix64> IgnorePDEFRateList;

        /// <summary> 无视目标INT(魔) </summary>
        public List<Fix64> IgnoreMDEFRateList;

        /// <summary>普通攻击发生双倍攻击</summary>
        public List<Fix64> ComboNormalAttackRateList;

        /// <summary>普通攻击发生双倍攻击</summary>
        public List<Fix64> ComboSkillRateList;

        /// <summary>额外丢失(DODGE(闪避) * (1-miss) - hit(命中率)的概率</summary>
        public List<Fix64> MissRateList;

        /// <summary>吸收掉血量值</summary>
        public List<Fix64> ShieldList;

        /// <summary>回蓝值</summary>
        public List<Fix64> MPRecoverList;

        /// <summary>HP采用百分比伤害</summary>
        public List<Fix64> HPRateList;

        /// <summary>速度限制区间</summary>
        public List<Fix64> SpeedLimitRateList;

        /// <summary>击退</summary>
        public List<Fix64> KnockbackList;

         /// <summary>毒伤值</summary>
        public string PoisonDamage = string.Empty;

        /// <summary>攻击时持续毒火伤害</summary>
        public string AttackPoisonDamage = string.Empty;

        /// <summary>速度</summary>
        public string Speed = string.Empty;

        /// <summary>作用范围</summary>
        public string Range = string.Empty;

        /// <summary>释放技能概率</summary>
        public string SkillTriggerProb = string.Empty;

        /// <summary>额外的攻击伤害</summary>
        public string AttackValue = string.Empty;

        /// <summary>额外暴击伤害</summary>
        public string CritDamageRate = string.Empty;

        /// <summary>额外暴击伤害</summary>
        public string CritRate = string.Empty;

        /// <summary>攻速</summary>
        public string AttackRate = string.Empty;

        /// <summary>施法速度增加百分比</summary>
        public string SkillCDRate = string.Empty;

        /// <summary> BUFF持续时间增加百分比 </summary>
        public string BuffTimeRate = string.Empty;

        /// <summary> DEBUFF持续时间减少百分比 </summary>
        public string DebuffTimeRate = string.Empty;

        /// <summary>物理防御</summary>
        public string PDEFRate = string.Empty;

        /// <summary>魔法防御</summary>
        public string MDEFRate = string.Empty;

        /// <summary> 治疗率，包括共用和专用技能 </summary>
        public string HealRate = string.Empty;

        /// <summary> 普通攻击cd增加百分比 </summary>
        public string NormalAttackCDRate = string.Empty;

        /// <summary>大招伤害增加百分比</summary>
        public Fix64 ActiveSkill = Fix64.Zero;

        /// <summary>大招伤害增加百分比</summary>
        public Fix64 PassiveSkill = Fix64.Zero;

        /// <summary>伤害值最小值类增益</summary>
        public string MinAttackValueRate = string.Empty;

        /// <summary>伤害值最大值类增益</summary>
        public string MaxAttackPropRate = string.Empty;

        /// <summary> 无视目标STR(力) </summary>
        public string IgnorePDEFRate = string.Empty;

        /// <summary> 无视目标INT(魔) </summary>
        public string IgnoreMDEFRate = string.Empty;

        /// <summary>普通攻击发生双倍攻击</summary>
        public string ComboNormalAttackRate = string.Empty;

        /// <summary>普通攻击发生双倍攻击</summary>
        public string ComboSkillRate = string.Empty;

        /// <summary>额外丢失(DODGE(闪避) * (1-miss) - hit(命中率)的概率</summary>
        public string MissRate = string.Empty;

        /// <summary>额外掉血量值</summary>
        public string Shield = string.Empty;

        /// <summary>HP采用百分比伤害</summary>
        public string HPRate = string.Empty;

        /// <summary>回蓝值</summary>
        public string MPRecover = string.Empty;

        /// <summary>速度限制区间</summary>
        public string SpeedLimitRate = string.Empty;

        /// <summary>击退</summary>
        public string Knockback = string.Empty;

        #region 接口

        /// <summary>获取毒伤值，用于数值计算</summary>
        public Fix64 GetPoisonDamageByLevel(int level)
        {
            // Like every level getter in this region, passes its per-level list and the level
            // straight to BattleFunc.GetArg with no clamping or scaling. The string column of the
            // same name, here PoisonDamage, is not consulted.
            return BattleFunc.GetArg<Fix64>(PoisonDamageList, level);
        }

        /// <summary>攻击时持续毒火伤害，用于数值计算</summary>
        public Fix64 GetAttackPoisonDamageByLevel(int level)
        {
            // Reads AttackPoisonDamageList, which is a separate list from PoisonDamageList, so the
            // two damage values are configured per level independently.
            return BattleFunc.GetArg<Fix64>(AttackPoisonDamageList, level);
        }

        /// <summary>移速限制值，用于数值计算</summary>
        public Fix64 GetSpeedByLevel(int level)
        {
            // Reads SpeedList only. SpeedLimitRateList is a separate list read by
            // GetSpeedLimitRateByLevel, and the two values are never combined here.
            return BattleFunc.GetArg<Fix64>(SpeedList, level);
        }

        /// <summary>作用范围，用于数值计算</summary>
        public Fix64 GetRangeByLevel(int level)
        {
            return BattleFunc.GetArg<Fix64>(RangeList, level);
        }

        /// <summary>技能触发概率，用于数值计算</summary>
        public Fix64 GetSkillTriggerProbByLevel(int level)
        {
            return BattleFunc.GetArg<Fix64>(SkillTriggerProbList, level);
        }

        /// <summary>攻击速度，用于数值计算</summary>
        public Fix64 GetAttackRateByLevel(int level)
        {
            return BattleFunc.GetArg<Fix64>(AttackRateList, level);
        }

        /// <summary>额外伤害，用于数值计算</summary>
        public Fix64 GetAttackValueByLevel(int level)
        {
            return BattleFunc.GetArg<Fix64>(AttackValueList, level);
        }

        /// <summary>额外暴击率，用于数值计算</summary>
        public Fix64 GetCritRateByLevel(int level)
        {
            return BattleFunc.GetArg<Fix64>(CritRateList, level);
        }

        /// <summary>额外暴击伤害，用于数值计算</summary>
        public Fix64 GetCritDamageRateByLevel(int level)
        {
            return BattleFunc.GetArg<Fix64>(CritDamageRateList, level);
        }

        /// <summary>施法时间百分比，用于数值计算</summary>
        public Fix64 GetSkillCDRateByLevel(int level)
        {
            return BattleFunc.GetArg<Fix64>(SkillCDRateList, level);
        }

        /// <summary>给对手製造的Buff持续时间%，用于数值计算</summary>
        public Fix64 GetBuffTimeRateByLevel(int level)
        {
            return BattleFunc.GetArg<Fix64>(BuffTimeRateList, level);
        }

        /// <summary>给对手製造的Debuff持续时间%，用于数值计算</summary>
        public Fix64 GetDebuffTimeRateByLevel(int level)
        {
            return BattleFunc.GetArg<Fix64>(DebuffTimeRateList, level);
        }

        /// <summary>
        /// 治疗率，包括共用和专用技能，用于数值计算
        /// 专用技能为HealRate
        /// 共用技能为. ConfigAdditionMgr.Instance.AllServerConfig.HealRate + HealRate</summary>
        public Fix64 GetHealRateByLevel(int level)
        {
            // Returns only the HealRateList value. No other heal rate is added in this method, so
            // any combined rate described above has to be summed outside it.
            return BattleFunc.GetArg<Fix64>(HealRateList, level);
        }

        /// <summary>理论普攻次数，用于数值计算</summary>
        public Fix64 GetNormalAttackCDRateByLevel(int level)
        {
            // Reads the list spelled NoramlAttackCDRateList, while the raw string column is
            // spelled NormalAttackCDRate; search for both spellings when tracing this value.
            return BattleFunc.GetArg<Fix64>(NoramlAttackCDRateList, level);
        }

        /// <summary>防御，用于数值计算</summary>
        public Fix64 GetPDEFRateByLevel(int level)
        {
            return BattleFunc.GetArg<Fix64>(PDEFRateList, level);
        }

        /// <summary>防御，用于数值计算</summary>
        public Fix64 GetMDEFRateByLevel(int level)
        {
            return BattleFunc.GetArg<Fix64>(MDEFRateList, level);
        }

        /// <summary>
        /// Returns the per-level value from MinAttackValueRateList. Nothing here compares it with
        /// the value from GetMaxAttackPropRateByLevel.
        /// </summary>
        public Fix64 GetMinAttackValueRateByLevel(int level)
        {
            return BattleFunc.GetArg<Fix64>(MinAttackValueRateList, level);
        }

        /// <summary>
        /// Reads MaxAttackPropRateList, the counterpart of MinAttackValueRateList; the two lists
        /// are indexed independently by the same level.
        /// </summary>
        public Fix64 GetMaxAttackPropRateByLevel(int level)
        {
            return BattleFunc.GetArg<Fix64>(MaxAttackPropRateList, level);
        }

        /// <summary> 无视目标STR(力) </summary>
        public Fix64 GetIgnorePDEFRateByLevel(int level)
        {
            return BattleFunc.GetArg<Fix64>(IgnorePDEFRateList, level);
        }

        /// <summary> 无视目标INT(魔) </summary>
        public Fix64 GetIgnoreMDEFRateByLevel(int level)
        {
            return BattleFunc.GetArg<Fix64>(IgnoreMDEFRateList, level);
        }

        /// <summary>
        /// Per-level combo rate for normal attacks, taken from ComboNormalAttackRateList.
        /// </summary>
        public Fix64 GetComboNormalAttackRateByLevel(int level)
        {
            return BattleFunc.GetArg<Fix64>(ComboNormalAttackRateList, level);
        }

        /// <summary>
        /// Reads ComboSkillRateList, which is kept apart from the normal-attack combo list, so
        /// skills and normal attacks get separate per-level values.
        /// </summary>
        public Fix64 GetComboSkillRateByLevel(int level)
        {
            return BattleFunc.GetArg<Fix64>(ComboSkillRateList, level);
        }

        /// <summary>
        /// Returns the MissRateList value alone; the dodge and hit terms named in the field's
        /// summary are not applied here.
        /// </summary>
        public Fix64 GetMissRateByLevel(int level)
        {
            return BattleFunc.GetArg<Fix64>(MissRateList, level);
        }

        /// <summary>额外掉血值，用于数值计算</summary>
        public Fix64 GetShieldByLevel(int level)
        {
            return BattleFunc.GetArg<Fix64>(ShieldList, level);
        }

        /// <summary>回蓝值，用于数值计算</summary>
        public Fix64 GetMPRecoverByLevel(int level)
        {
            return BattleFunc.GetArg<Fix64>(MPRecoverList, level);
        }

        /// <summary>HP采用百分比伤害，用于数值计算</summary>
        public Fix64 GetHPRateByLevel(int level)
        {
            return BattleFunc.GetArg<Fix64>(HPRateList, level);
        }

        /// <summary>速度限制区间</summary>
        public Fix64 GetSpeedLimitRateByLevel(int level)
        {
            return BattleFunc.GetArg<Fix64>(SpeedLimitRateList, level);
        }

        /// <summary>击退</summary>
        public Fix64 GetKnockbackByLevel(int level)
        {
            // ActiveSkill and PassiveSkill are single Fix64 values with no per-level list and no
            // getter, like the flag fields at the top of the class.
            return BattleFunc.GetArg<Fix64>(KnockbackList, level);
        }

        #endregion

    }
}
