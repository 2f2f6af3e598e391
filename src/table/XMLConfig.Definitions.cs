/*
 * Declares the row types that skill, buff, effect, hero, monster, tower, achievement, player-level
 * and grid tables are loaded into, plus bullet parameters. Most members are plain fields. The few
 * methods do one of three things: pass a per-level list and a level to BattleFunc.GetArg; walk to
 * a related row through ResManager.Config, such as upgrade targets, tower levels or hero star
 * bonuses; or parse reward strings once and cache the result. The methods that read
 * ResManager.Config need it loaded before they are called. Per-level lists start as empty lists,
 * so a row whose column was never filled passes an empty list rather than null.
 */
using System;
using System.Collections.Generic;

namespace table
{
    /// <summary>
    /// 子弹额外参数
    /// </summary>
    public class BulletParam
    {
        /// <summary>发射角度</summary>
        public Fix64 Angle = Fix64.Zero;

        /// <summary>发射速度</summary>
        public Fix64 Speed = Fix64.Zero;

        /// <summary>反弹次数(可用于命中目标穿透自身的带弹率)</summary>
        public Fix64 JumpCount = Fix64.Zero;

        /// <summary>穿透半径</summary>
        public Fix64 R = Fix64.Zero;

        /// <summary>开始飞行之前的延时</summary>
        public Fix64 Delay = Fix64.Zero;

        //直线子弹时后备距离，抛物线子弹计算轨迹用
        public Fix64 FlyDist = Fix64.Zero;
    }

    /// <summary>
    /// Achievement row whose Rewards, Condition and DescParam hold one entry per achievement level.
    /// GetReward parses Rewards itself and caches the result, while the other two are read through
    /// BattleFunc.GetArg.
    /// </summary>
    public class AchievementDefine
    {
        /// <summary>
        /// Parsed rewards keyed by 1-based level; null until the first GetReward call fills it from
        /// Rewards.
        /// </summary>
        private Dictionary<int, List<ItemModel>> m_rewards;

        // 配置
        // ----------------------------------------
        public int id = 0;
        /// <summary>
        /// GetReward's valid levels come from Rewards.Count, not from MaxLevel.
        /// </summary>
        public int MaxLevel = 0;
        public int Sort = default(int);
        public List<int> Condition = new List<int>();
        public List<string> Rewards = new List<string>();
        public string Name = string.Empty;
        public string Desc = string.Empty;
        public List<string> DescParam = new List<string>();

        /// <summary>
        /// Parses all levels on the first call and reuses the dictionary afterwards. Example:
        /// Rewards ["1,10;2,5", "3,1"] gives level 1 two items built from (1, 10) and (2, 5), and
        /// level 2 one item built from (3, 1).
        /// </summary>
        public List<ItemModel> GetReward(int level)
        {
            if (m_rewards == null)
            {
                m_rewards = new Dictionary<int, List<ItemModel>>();

                for (int i = 0; i < Rewards.Count; i++)
                {
                    m_rewards.Add(i + 1, new List<ItemModel>());
                    // Each entry is split on ';' into items and each item on ',' into two numbers.
                    // An empty entry or a non-integer field makes int.Parse throw FormatException,
                    // and an item with no comma makes parts[1] throw IndexOutOfRangeException.
                    string[] segm = Rewards[i].Split(';');
                    for (int j = 0; j < segm.Length; j++)
                    {
                        string[] parts = segm[j].Split(',');
                        ItemModel item = new ItemModel(int.Parse(parts[0]), int.Parse(parts[1]));
                        m_rewards[i + 1].Add(item);
                    }
                }
            }

            // Levels are 1-based. Level 0, or a level above Rewards.Count, has no key, and the
            // indexer throws KeyNotFoundException.
            return m_rewards[level];
        }

        public int GetConditionByLevel(int level) {
            // Condition and DescParam are looked up per level through BattleFunc.GetArg, unlike
            // Rewards, which GetReward parses itself.
            return BattleFunc.GetArg<int>(Condition, level);
        }

        public string GetDescParamByLevel(int level)
        {
            return BattleFunc.GetArg<string>(DescParam, level);
        }
    }

    /// <summary>
    /// 这是普通攻击数据表说明
    /// </summary>
    public class ActiveSkillDefine
    {
        /// <summary>
        /// 技能Id
        /// </summary>
        public int id = default(int);

        /// <summary> 执行动作列表 </summary>
        public List<int> ActionList = new List<int>();

        /// <summary> 动画播放时间（单位秒）该参数主要用于做普通攻击表现 </summary>
        public Fix64 AnimAttackTime = Fix64.Zero;

        /// <summary>技能优先级</summary>
        public int Priority = default(int);

        /// <summary>技能播放时间（单位秒）</summary>
        public Fix64 SkillTime = Fix64.Zero;

        /// <summary>升级类型</summary>
        public int UpgradeTo = default(int);

        /// <summary>冷却时间</summary>
        public Fix64 cd = Fix64.Zero;

        /// <summary>首次cd时间</summary>
        public Fix64 delayCD = Fix64.Zero;

        /// <summary> 触发概率 每级 </summary>
        public List<Fix64> TriggerProbability = new List<Fix64>();

        /// <summary>技能播放动画</summary>
        public AnimState Anim = default(AnimState);

        /// <summary>每几次普通攻击执行一次大招,该参数主要用于编辑器写技能时配置规则的使用，不需要程序考虑规则</summary>
        public int NormalAttackCount = default(int);

        /// <summary>技能目标条件</summary>
        public TargetArgs TargetArgs = new TargetArgs();

        /// <summary>播放火SFX资源</summary>
        public string Effect = string.Empty;

        /// <summary>播放火SFX资源</summary>
        public string SFX = string.Empty;

        /// <summary>子弹id</summary>
        public int BulletID = default(int);

        /// <summary>图标</summary>
        public string Icon = string.Empty;

        /// <summary>名称，目前弃用，实际上让策划直接填中文name列</summary>
        public string Name = string.Empty;

        /// <summary>技能描述</summary>
        public string Desc = string.Empty;

        /// <summary>技能描述p1</summary>
        public Ref DescP1 = new Ref();

        /// <summary>技能描述p2</summary>
        public Ref DescP2 = new Ref();

        /// <summary>技能描述p3</summary>
        public Ref DescP3 = new Ref();

        /// <summary>技能描述p4</summary>
        public Ref DescP4 = new Ref();

        /// <summary>面向目标</summary>
        public bool FaceToTarget = true;

        /// <summary>是否作用于英雄作为目标</summary>
        public bool TargetHero = default(bool);

        /// <summary>作用于英雄作为目标范围</summary>
        public int RangeOfHero = default(int);

        /// <summary>最小生效距离</summary>
        public int MinRange = default(int);

        /// <summary>最少目标数量</summary>
        public int MinTargetNum = default(int);

        /// <summary>暂时不显示在UI</summary>
        public bool Hide = default(bool);

        /// <summary>实现获取下一级技能配置</summary>
        public ActiveSkillDefine NextLevel()
        {
            // UpgradeTo of 0 or below ends the chain with null. A positive value is looked up with
            // ResManager.Config.GetActiveSkillByid, so calling NextLevel repeatedly walks the
            // upgrade chain one row at a time.
            if (UpgradeTo > 0)
            {
                return ResManager.Config.GetActiveSkillByid(UpgradeTo, null);
            }
            return null;
        }
    }

    /// <summary>
    /// 这是普通攻击数据表说明
    /// </summary>
    public class ActiveSkillActionDefine
    {
        /// <summary>
        /// 动作Id
        /// </summary>
        public int id = default(int);

        /// <summary>触发时间点</summary>
        public TriggerTime TriggerTime = default(TriggerTime);

        /// <summary>触发概率 每级</summary>
        public List<Fix64> TriggerProbability = new List<Fix64>();

        /// <summary>技能动作</summary>
        public SkillAction SkillAction = default(SkillAction);

        /// <summary>触发间隔</summary>
        public Fix64 UpdateInterval = Fix64.Zero;

        /// <summary>技能目标条件</summary>
        public TargetArgs TargetArgs = new TargetArgs();

        /// <summary>是否需要目标</summary>
        public bool NeedTarget = true;

        /// <summary>技能动作参数1 每级</summary>
        public List<Fix64> ActionArgs1 = new List<Fix64>();

        /// <summary>技能动作参数2 每级</summary>
        public List<Fix64> ActionArgs2 = new List<Fix64>();

        /// <summary>技能动作参数3 每级</summary>
        public List<Fix64> ActionArgs3 = new List<Fix64>();

        /// <summary>技能动作参数4 每级</summary>
        public List<Fix64> ActionArgs4 = new List<Fix64>();

    }

    /// <summary>
    /// 这是普通攻击数据表说明
    /// </summary>
    public class BuffDefine
    {
        /// <summary>
        /// 技能Id
        /// </summary>
        public int id = default(int);

        /// <summary>覆盖规则</summary>
        public ReplaceRule ReplaceRule = default(ReplaceRule);

        /// <summary>类型</summary>
        public int Type = default(int);

        /// <summary>类型优先级(用于缓启动缓退场)</summary>
        public int ReplacePriority = default(int);

        /// <summary> buff Tag列表 </summary>
        public List<int> BuffTag = new List<int>();

        /// <summary> immune Tag列表 </summary>
        public List<int> ImmuneTag = new List<int>();

        /// <summary>挂起机制</summary>
        public int MaxOverlayCount = default(int);

        /// <summary>覆盖层数优先级</summary>
        public int ReplaceOverlayPriority = default(int);

        /// <summary>是否可被驱散</summary>
        public bool CanClean = default(bool);

        /// <summary>是否是正面效果(可用于同一buff曝光期间)</summary>
        public bool IsGood = default(bool);
        
        /// <summary>挂载Buff特效</summary>
        public int effectID = default(int);

        /// <summary>BUFF参数</summary>
        public BuffArgs BuffArgs = new BuffArgs();
    }

    /// <summary>
    /// Holds only data; nothing in it is derived on read.
    /// </summary>
    public class EffectDefine
    {
        /// <summary>id</summary>
        public int id = default(int);

        /// <summary>类型</summary>
        public int Type = default(int);

        /// <summary>播放优先级</summary>
        public int Priority = default(int);

        /// <summary>优先级低的停止播放</summary>
        public bool StopAnim = default(bool);

        /// <summary>变灰</summary>
        public bool Gray = default(bool);

        /// <summary>变羊</summary>
        public bool Sheep = default(bool);

        /// <summary> 生效点 </summary>
        public List<AttachPos> AttachPos = new List<AttachPos>();

        /// <summary>播放SFX资源（现有的特效文件名)</summary>
        public List<string> EffectName = new List<string>();

        /// <summary>#FF6000,Color, = = #FF0000,Color2= &lt;=不填就不更新颜色->不做处理</summary>
        public string EffectColor = string.Empty;

        /// <summary>播放SFX资源（现有的动作名)</summary>
        public List<string> ReplaceAnim = new List<string>();


        /// <summary>挂Buff生效节点</summary>
        public string OverlayNode = string.Empty;
        /// <summary>暂时不显示在UI</summary>
        public bool Hide = default(bool);
    }

    /// <summary>
    /// Hero row whose per-level stat lists are read through getters. The health and attack getters
    /// also apply a star bonus from ResManager.Config._herowake_star[id][star].
    /// </summary>
    public class HeroDefine
    {
        /// <summary>
        /// 英雄Id
        /// </summary>
        public int id = default(int);

        /// <summary> tag </summary>
        public List<int> Tag = new List<int>();

        /// <summary> 玩家等级消耗 </summary>
        public List<int> PlayerLevel = new List<int>();

        /// <summary>最大等级</summary>
        public int LevelMax = default(int);

        /// <summary>经验消耗</summary>
        public List<int> Exp = new List<int>();

        /// <summary>生命值</summary>
        public List<int> Life = new List<int>();

        /// <summary>
        /// Takes the base value for the level, then, for a star above 0, multiplies it in Fix64 by
        /// 1 plus the star row's HPAddition and rounds up. Example: base 999 with HPAddition 0.15
        /// gives 999 * 1.15 = 1148.85, which Fix64.Ceiling turns into 1149. A star of 0 or below
        /// skips the lookup, so only positive stars need a _herowake_star entry for this hero.
        /// </summary>
        public int GeLifeByLevel(int level, int star)
        {
            int val = BattleFunc.GetArg<int>(Life, level);
            if (star > 0)
            {
                var star_bev = ResManager.Config._herowake_star[id][star];
                val = (int)(long)(Fix64.Ceiling(val * (1 + star_bev.HPAddition)));
            }
            return val;
        }

        /// <summary> 主动技能 </summary>
        public List<int> ActiveSkill = new List<int>();

        /// <summary> 被动技能 </summary>
        public List<int> PassiveSkill = new List<int>();

        /// <summary>最小攻击力</summary>
        public List<int> AttackMin = new List<int>();

        /// <summary>
        /// Same star scaling as GeLifeByLevel but using AttackAddition, and the result rounds up:
        /// base 100 with AttackAddition 0.1 gives 110, and base 101 gives 112 (111.1 rounded up).
        /// </summary>
        public int GetAttackMinByLevel(int level, int star)
        {
            int val = BattleFunc.GetArg<int>(AttackMin, level);
            if (star > 0)
            {
                var star_bev = ResManager.Config._herowake_star[id][star];
                val = (int)(long)(Fix64.Ceiling(val * (1 + star_bev.AttackAddition)));
            }
            return val;
        }

        /// <summary>最大攻击力</summary>
        public List<int> AttackMax = new List<int>();
        
        /// <summary>
        /// Uses the same AttackAddition as GetAttackMinByLevel, so both attack bounds scale by the
        /// same factor for a given star.
        /// </summary>
        public int GetAttackMaxByLevel(int level,int star)
        {
            int val = BattleFunc.GetArg<int>(AttackMax, level);
            if (star > 0)
            {
                var star_bev = ResManager.Config._herowake_star[id][star];
                val = (int)(long)(Fix64.Ceiling(val *  (1 + star_bev.AttackAddition)));
            }
            return val;
        }

        /// <summary>伤害类型</summary>
        public DamageType DamageType = default(DamageType);

        /// <summary>移动速度（格子/每秒）</summary>
        public Fix64 MoveSpeed = Fix64.Zero;

        /// <summary>图标</summary>
        public string Icon = string.Empty;

        /// <summary>名称，目前弃用，实际上让策划直接填中文name列</summary>
        public string Name = string.Empty;

        /// <summary>标签名称</summary>
        public string Label = string.Empty;

        /// <summary>精英模型</summary>
        public string Model = string.Empty;

        /// <summary>描述,英雄从配表无法获取,故用配置表</summary>
        public string Desc = string.Empty;

        /// <summary>实体表现效果</summary>
        public List<string> Effect = new List<string>();

        /// <summary>技能冷却时间提前</summary>
        public int MovePoint = default(int);

        /// <summary>召唤物id list, 召唤时根据次id在怪物表找模型 </summary>
        public List<int> SummonUnit = new List<int>();

        /// <summary>英雄体力每秒恢复力, 战斗场景无效</summary>
        public int MovePointRecover = default(int);

        /// <summary>初始拥有特性列表,创建时查询 TagTable 将 tag 加入角色 </summary>
        public List<int> OriginFeatures = new List<int>();

        /// <summary>英雄基础攻击</summary>
        public int NormalAttack = default(int);

        /// <summary>
        /// Per-level experience lookup with no star scaling.
        /// </summary>
        public int GetUpgradeExpByLevel(int level)
        {
            return BattleFunc.GetArg<int>(Exp, level);
        }

        /// <summary>
        /// Per-level lookup from the PlayerLevel list with no star scaling.
        /// </summary>
        public int GetPlayerLevel(int level)
        {
            return BattleFunc.GetArg<int>(PlayerLevel, level);

        }
        /// <summary>
        /// Always reads the star 1 row, so the returned item id is the same whatever star the hero
        /// has. A star 1 entry for this hero must exist in _herowake_star.
        /// </summary>
        public int GetCostItemId()
        {
            return ResManager.Config._herowake_star[id][1].CostItemId;
        }
    }

    /// <summary>
    /// Monster row held as plain data. SpawnMonsterList is a HashSet, so repeated ids in it
    /// collapse to one.
    /// </summary>
    public class MonsterDefine
    {
        /// <summary>
        /// 怪物Id
        /// </summary>
        public int id = default(int);

        /// <summary>怪物种类ID</summary>
        public int TypeID = default(int);

        /// <summary> 标签 </summary>
        public List<int> Tag = new List<int>();

        /// <summary> 怪物类型</summary>
        public MonsterType MonsterType = default(MonsterType);

        /// <summary>刷怪间隔</summary>
        public float RefreshIntervalMIN = default(float);

        /// <summary>刷怪间隔</summary>
        public float RefreshIntervalMAX = default(float);

        /// <summary>激活需要的银币数</summary>
        public int RequirementsSilver = default(int);

        /// <summary>地图金币</summary>
        public int MapGold = default(int);

        /// <summary>HP</summary>
        public int HP = default(int);

        /// <summary>积分</summary>
        public int Score = default(int);

        /// <summary>掉落金币</summary>
        public int Gold = default(int);

        /// <summary>伤害</summary>
        public int Damage = default(int);

        /// <summary> 主动技能 </summary>
        public List<int> ActiveSkill = new List<int>();

        /// <summary> 被动技能 </summary>
        public List<int> PassiveSkill = new List<int>();

        /// <summary>参考战力</summary>
        public int CombatPower = default(int);

        /// <summary>物理防御</summary>
        public int PDEF = default(int);

        /// <summary>魔法防御</summary>
        public int MDEF = default(int);

        /// <summary>移动速度（格子/每秒）</summary>
        public Fix64 MoveSpeed = Fix64.Zero;

        /// <summary>名称</summary>
        public string Name = string.Empty;

        /// <summary>格子颜色X1,X2,X3</summary>
        public List<int> Color = new List<int>();

        /// <summary>图标</summary>
        public string Icon = string.Empty;

        /// <summary>模型</summary>
        public List<string> Model = new List<string>();

        /// <summary>怪物描述</summary>
        public string Desc = string.Empty;

        /// <summary>死亡音效</summary>
        public string DeadSFX = string.Empty;

        /// <summary>死亡特效</summary>
        public string DeadEffect = string.Empty;

        /// <summary>实体表现效果</summary>
        public List<string> Effect = new List<string>();

        /// <summary>怪物体型比例(10000就是原大小)</summary>
        public float Scale = default(float);

        /// <summary>怪物行走路线(0,3)</summary>
        public int Way = default(int);

        /// <summary>怪物数量</summary>
        public int Count = default(int);

        //召唤物id list, 召唤时根据次id在怪物表找模型
        public List<int> SummonUnit = new List<int>();

        //召唤物id list
        public HashSet<int> SpawnMonsterList = new System.Collections.Generic.HashSet<int>();

        /// <summary>宝可梦图鉴</summary>
        public int PokexdexId = default(int);
        
        /// <summary>小地图图标</summary>
        public string Picture = string.Empty;

        public HPLevel HPLevel = default(HPLevel);
    }

    /// <summary>
    /// Passive skill row whose NextLevel follows UpgradeTo the same way as
    /// ActiveSkillDefine.NextLevel, but through GetPassiveSkillByid.
    /// </summary>
    public class PassiveSkillDefine
    {
        /// <summary>
        /// 技能Id
        /// </summary>
        public int id = default(int);

        /// <summary>执行动作列表</summary>
        public List<int> ActionList = new List<int>();

        /// <summary>升级类型</summary>
        public int UpgradeTo = default(int);

        /// <summary>cd</summary>
        public Fix64 cd = Fix64.Zero;

        /// <summary>图标</summary>
        public string Icon = string.Empty;

        /// <summary>名称</summary>
        public string Name = string.Empty;

        /// <summary>描述</summary>
        public string Desc = string.Empty;

        /// <summary>技能描述p1</summary>
        public Ref DescP1 = new Ref();

        /// <summary>技能描述p2</summary>
        public Ref DescP2 = new Ref();

        /// <summary>技能描述p3</summary>
        public Ref DescP3 = new Ref();

        /// <summary>暂时不显示</summary>
        public bool Hide = default(bool);

        /// <summary>实现获取下一级技能配置</summary>
        public PassiveSkillDefine NextLevel()
        {
            // Returns null when UpgradeTo is 0 or less, so a walk along the upgrade chain stops
            // there.
            if (UpgradeTo > 0)
            {
                return ResManager.Config.GetPassiveSkillByid(UpgradeTo, null);
            }
            return null;
        }
    }

    /// <summary>
    /// 这是普通攻击数据表说明
    /// </summary>
    public class PassiveSkillActionDefine
    {
        /// <summary>
        /// 动作Id
        /// </summary>
        public int id = default(int);

        /// <summary>触发时间点</summary>
        public PassiveTriggerTime PassiveTriggerTime = default(PassiveTriggerTime);

        /// <summary>技能动作</summary>
        public SkillAction SkillAction = default(SkillAction);

        /// <summary> 触发概率 每级 </summary>
        public List<Fix64> TriggerProbability = new List<Fix64>();

        /// <summary>触发间隔</summary>
        public Fix64 UpdateInterval = Fix64.Zero;

        /// <summary>是否需要目标</summary>
        public bool NeedTarget = true;

        /// <summary>技能目标条件</summary>
        public TargetArgs TargetArgs = new TargetArgs();

        /// <summary>技能动作参数1 每级</summary>
        public List<Fix64> ActionArgs1 = new List<Fix64>();

        /// <summary>技能动作参数2 每级</summary>
        public List<Fix64> ActionArgs2 = new List<Fix64>();

        /// <summary>技能动作参数3 每级</summary>
        public List<Fix64> ActionArgs3 = new List<Fix64>();

        /// <summary>技能动作参数4 每级</summary>
        public List<Fix64> ActionArgs4 = new List<Fix64>();
    }

    /// <summary>
    /// Player level row; items and MaxLevel are computed from the stored fields and
    /// ResManager.Config.
    /// </summary>
    public class PlayerLevelDefine
    {
        /// <summary>
        /// Cache for items: filled by ItemSystem.ToItems(Items) on the first read and not rebuilt
        /// if Items changes later.
        /// </summary>
        private Dictionary<int, ItemModel> _items;

        // 配置
        //----------------------------------------
        /// <summary> 等级 </summary>
        public int level = 0;

        /// <summary> 经验 </summary>
        public int Exp = default(int);

        /// <summary> 购买体力道具 </summary>
        public List<int> Items = new List<int>();

   
        /// <summary> 每日邀请次数 </summary>
        public int InvateCount = default(int);

        /// <summary> 卡组上限 </summary>
        public int CardSetCount = default(int);
     
        // 计算
        //----------------------------------------

        /// <summary> 购买体力道具 </summary>
        public Dictionary<int, ItemModel> items
        {
            get
            {
                if (_items == null)
                {
                    _items = ItemSystem.ToItems(Items);
                }
                return _items;
            }
        }
        /// <summary> 是否满级 </summary>
        public bool MaxLevel
        {
            get
            {
                // True when level reaches the number of entries in ResManager.Config.PlayerLevel.
                // Example: with 50 entries, level 50 and anything above it count as max level.
                return level >= ResManager.Config.PlayerLevel.Count;
            }
        }
    }

    /// <summary>
    /// 这是塔数据表说明
    /// </summary>
    public class TowerDefine
    {
        /// <summary>
        /// 塔
        /// </summary>
        public int id = default(int);

        /// <summary>存放类型(公式)</summary>
        public int TowerType = default(int);

        /// <summary>标签</summary>
        public List<int> Tag = new List<int>();
        
        /// <summary>主动技能</summary>
        public List<int> ActiveSkill = new List<int>();

        /// <summary>被动技能</summary>
        public List<int> PassiveSkill = new List<int>();

        /// <summary>摆放类型</summary>
        public TowerStyle TowerStyle = default(TowerStyle);

        /// <summary>等级</summary>
        public int Level = default(int);

        /// <summary>建造成本</summary>
        public int Cost = default(int);

        /// <summary>建造时间</summary>
        public int CostTime = default(int);

        /// <summary>最大摆放数量(伤害塔)</summary>
        public int MaxPlaceCount = 400;

        /// <summary>格子图片</summary>
        public int GridID = default(int);

        /// <summary>基础普通攻击</summary>
        public int NormalAttack = default(int);

        /// <summary>额外暴击概率</summary>
        public int CritRate = default(int);

        /// <summary>额外暴击伤害</summary>
        public int CritDamage = 100;

        /// <summary>攻击力下限</summary>
        public List<int> AttackMin = new List<int>();

        /// <summary>攻击力上限</summary>
        public List<int> AttackMax = new List<int>();

        /// <summary>伤害类型</summary>
        public DamageType DamageType = default(DamageType);

        /// <summary>是否旋转</summary>
        public bool Rotate = default(bool);

        /// <summary>体型比例</summary>
        public float Scale = 1f;

        /// <summary>显示名称</summary>
        public string Name = string.Empty;

        /// <summary> 格子颜色X1,X2,X3 </summary>
        public List<int> Color = new List<int>();

        /// <summary>图标</summary>
        public string Icon = string.Empty;

        /// <summary>模型</summary>
        public string Model = string.Empty;

        /// <summary>描述</summary>
        public string Desc = string.Empty;

        /// <summary>挂载特效</summary>
        public List<string> Effect = new List<string>();

        /// <summary>卖出退税</summary>
        public int SellRatio = 60;

        //召唤物id list, 召唤时根据次id在怪物表找模型
        public List<int> SummonUnit = new List<int>();

        //召唤的怪物id
        public List<int> SummonMonster = new List<int>();

        /// <summary>
        /// UpgradeTo defaults to -1 and AttackSpeed to zero; NextLevelDefine below finds the next
        /// tower through TowerType and Level, not through UpgradeTo. MaxPlaceCount (400),
        /// CritDamage (100), Scale (1) and SellRatio (60) above also start non-zero.
        /// </summary>
        public string DeadSfx = string.Empty;
        public int UpgradeTo = -1;
        public Fix64 AttackSpeed = Fix64.Zero;

        /// <summary>
        /// Tower attack bounds come straight from the per-level lists, with none of the star
        /// scaling that hero attack uses.
        /// </summary>
        public int GetAttackMinByLevel(int level)
        {
            return BattleFunc.GetArg<int>(AttackMin, level);
        }

        public int GetAttackMaxByLevel(int level)
        {
            return BattleFunc.GetArg<int>(AttackMax, level);
        }

        /// <summary>
        /// Looks up the row for Level + 1 within the same TowerType in
        /// ResManager.Config._tower_type_level and returns null at the top level. Example:
        /// TowerType 3 at Level 2 returns the level 3 row if one exists. TowerType itself must be a
        /// key there, because only the inner lookup is guarded.
        /// </summary>
        public TowerDefine NextLevelDefine()
        {
            if (ResManager.Config._tower_type_level[TowerType].ContainsKey(Level + 1))
            {
                return ResManager.Config._tower_type_level[TowerType][Level + 1];
            }
            else
            {
                return null;
            }
        }
    }

    /// <summary>
    /// Maps a placement type ID to the grid types it may be placed on; holds data only.
    /// </summary>
    public class GridsDefine
    {
        /// <summary>
        /// 摆放类型ID
        /// </summary>
        public int ID = default(int);

        /// <summary>
        /// 可摆放的格子类型
        /// </summary>
        public List<int> Grid = new List<int>();
    }
}
