/*
 * Turns a hero's learned features and wake stars into battle effects. Init reads the battle info,
 * walks the hero's configured feature stages and then each wake star up to the hero's star count,
 * and copies each action definition into a FeatureArg. InitFeature dispatches on its type. Some
 * types change battle property values at once, such as initial gold, sell and build cost rates and
 * place counts; most instead subscribe handlers to BattleEvent, which apply their effect later as
 * towers, heroes, skills or skill actions spawn or initialize. Handlers only see events raised
 * after Init, and a second Init would register every handler and add every bonus again.
 */
using System.Collections.Generic;
using System.Linq;


using System;
using System.Collections.Generic;
using System.Linq;
using table;
using UnityEngine;

public class HeroFeature {

    /// <summary>
    /// Owning battle; the handlers read its events, properties, timer, map, random source and hero
    /// when they fire, not when they are created.
    /// </summary>
    private Battle battle;
    /// <summary>
    /// Stays null until Init copies it from the battle, so nothing here may run before Init.
    /// </summary>
    private BattleInfo battleInfo;

    /// <summary>
    /// ModifyProp entries keyed by the first ActionArgs1 value; Dictionary.Add throws if two
    /// ModifyProp features use the same key.
    /// </summary>
    private Dictionary<int, PropFeatureArg> propFeatureDict = new Dictionary<int, PropFeatureArg>();

    #region Init Logic

    /// <summary>
    /// Only stores the battle; reading BattleInfo and applying features waits for Init.
    /// </summary>
    public HeroFeature(Battle battle) {
        this.battle = battle;
    }

    /// <summary>
    /// Features are applied before wake stars, and both go through InitFeature, so effects of the
    /// same type add up; for example two AddGold entries of 50 and 30 raise InitGold by 80.
    /// </summary>
    public void Init() {

        // Must come first, because both Init steps dereference battleInfo.hero.
        battleInfo = battle.BattleInfo;

        InitHeroFeature();
        InitHeroWake();
    }

    private void InitHeroFeature() {
        // A hero with no feature map gets nothing from this step, not even the lock state that
        // level-0 UnlockSkill entries would set.
        if (battleInfo.hero.heroFeatures == null) {
            return;
        }

        // Every stage list for the hero is walked; the keys of this dictionary are not used, only
        // its values.
        Dictionary<int, List<HeroFeatureDefine>> dict = ResManager.Config._feature_hero_stage[battleInfo.hero.ID];
        foreach (List<HeroFeatureDefine> list in dict.Values) {
            foreach (HeroFeatureDefine featureDefine in list) {
                //英雄特性等级
                int level;
                // A feature the hero has not learned is treated as level 0.
                if(!battleInfo.hero.heroFeatures.TryGetValue(featureDefine.id, out level)) {
                    level = 0;
                }

                foreach (int actionID in featureDefine.ActionList) {
                    HeroFeatureActionDefine actionDefine = ResManager.Config.GetHeroFeatureActionByid(actionID);
                    //如果等级为0  并不是 解锁技能 则跳过
                    if (level == 0 && actionDefine.HeroFeatureType != HeroFeatureType.UnlockSkill) {
                        continue;
                    }
                    // Both feature and wake actions are flattened into FeatureArg, so one
                    // dispatcher serves both sources.
                    FeatureArg arg = new FeatureArg {
                        Level = level,
                        featureType = actionDefine.HeroFeatureType,
                        TargetArgs = actionDefine.TargetArgs,
                        SourceArgs = actionDefine.SourceArgs,
                        ActionArgs1 = actionDefine.ActionArgs1,
                        ActionArgs2 = actionDefine.ActionArgs2,
                        ActionArgs3 = actionDefine.ActionArgs3,
                        ActionArgs4 = actionDefine.ActionArgs4,
                        ExtendTargetArgs = actionDefine.ExtendTargetArgs
                    };
                    InitFeature(arg);
                }
            }
        }
    }

    /// <summary>
    /// Each star from 1 up to the hero's current Star adds its actions, so a 3-star hero gets the
    /// actions of stars 1, 2 and 3.
    /// </summary>
    private void InitHeroWake() {
        if (!ResManager.Config._herowake_star.ContainsKey(battleInfo.hero.ID)) {
            return;
        }
        Dictionary<int, HeroWakeDefine> dict = ResManager.Config._herowake_star[battleInfo.hero.ID];
        for (int star = 1; star <= battleInfo.hero.Star; star++) {
            // This returns rather than skipping: with Star 4 and a table holding stars 1, 2 and 4,
            // only stars 1 and 2 are applied.
            if (!dict.ContainsKey(star)) {
                return;
            }
            HeroWakeDefine wakeDefine = dict[star];
            foreach (int actionID in wakeDefine.ActionList) {
                HeroWakeActionDefine actionDefine = ResManager.Config.GetHeroWakeActionByid(actionID);
                // Wake actions always use Level 1, so every value drawn with GetArg is the level-1
                // value.
                FeatureArg arg = new FeatureArg {
                    Level = 1,
                    featureType = actionDefine.HeroFeatureType,
                    TargetArgs = actionDefine.TargetArgs,
                    SourceArgs = actionDefine.SourceArgs,
                    ActionArgs1 = actionDefine.ActionArgs1,
                    ActionArgs2 = actionDefine.ActionArgs2,
                    ActionArgs3 = actionDefine.ActionArgs3,
                    ActionArgs4 = actionDefine.ActionArgs4,
                    ExtendTargetArgs = actionDefine.ExtendTargetArgs
                };
                InitFeature(arg);
            }
        }
    }

    /// <summary>
    /// Types without a case here are ignored without error.
    /// </summary>
    private void InitFeature(FeatureArg arg) {
        switch (arg.featureType) {
            case HeroFeatureType.AddGold:
                Fix64 goldValue = BattleFunc.GetArg<Fix64>(arg.ActionArgs1, arg.Level);
                // The cast drops any fractional part of the gold value.
                battle.BattleProperty.InitGold += (int)goldValue;
                break;
            case HeroFeatureType.UnlockSkill://解锁技能
                UnlockSkill(arg);
                break;
            case HeroFeatureType.AddBuff://添加buff
                AddBuff(arg);
                break;
            case HeroFeatureType.AmplifyDamage://增加伤害
                AmplifyDamage(arg);
                break;
            case HeroFeatureType.KillGold://杀小怪加钱
                // Additive, so several KillGold features add their rates together.
                battle.BattleProperty.KillGoldRate += BattleFunc.GetArg<Fix64>(arg.ActionArgs1, arg.Level);
                break;
            case HeroFeatureType.AddSellGold://添加售出获得金币
                // Only the first tag is read as a tower ID. When it is 11, the bonus goes to every
                // tower ID already present in TowerSellGoldRate; otherwise it goes to that one ID.
                int towerID = BattleFunc.ConvertListItemsFromString<int>(arg.TargetArgs.Tags, ',')[0];
                if (towerID == 11) {
                    // The keys are copied to an array first, so the loop walks a snapshot instead
                    // of the dictionary it is writing to.
                    int[] idList = battle.BattleProperty.TowerSellGoldRate.Keys.ToArray();
                    for (int i = 0; i < idList.Length; i++) {
                        battle.BattleProperty.TowerSellGoldRate[idList[i]] += BattleFunc.GetArg<Fix64>(arg.ActionArgs1, arg.Level);
                    }
                } else {
                    battle.BattleProperty.TowerSellGoldRate[towerID] += BattleFunc.GetArg<Fix64>(arg.ActionArgs1, arg.Level);
                } 
                break;
            case HeroFeatureType.ReduceBuildCost://降低建造花费
                // Same rule as the sell-gold case, applied to build cost rates: a first tag of 11
                // covers every existing key, any other value covers just that ID.
                int towerID2 = BattleFunc.ConvertListItemsFromString<int>(arg.TargetArgs.Tags, ',')[0];
                if (towerID2 == 11) {
                    int[] idList = battle.BattleProperty.TowerBuidlCostRate.Keys.ToArray();
                    for (int i = 0; i < idList.Length; i++) {
                        battle.BattleProperty.TowerBuidlCostRate[idList[i]] += BattleFunc.GetArg<Fix64>(arg.ActionArgs1, arg.Level);
                    }
                } else {
                    battle.BattleProperty.TowerBuidlCostRate[towerID2] += BattleFunc.GetArg<Fix64>(arg.ActionArgs1, arg.Level);
                }
                break;
            case HeroFeatureType.MoreMystery://增加随机buff效果
                MoreMystery(arg);
                break;
            case HeroFeatureType.AddSkill://给炮塔添加技能
                AddSkill(arg);
                break;
            case HeroFeatureType.AddSkillAction://出生时 给技能添加技能操作
                AddSkillAction(arg);
                break;
            case HeroFeatureType.RemoveSkillAction://移除技能操作
                RemoveSkillAction(arg);
                break;
            case HeroFeatureType.ModifyActionArgs:
                ModifyActionArgs(arg);
                break;
            case HeroFeatureType.ModifyTargetArgs:
                ModifyTargetArgs(arg);
                break;
            case HeroFeatureType.ModifyActiveSkillTriggerProb:
                ModifyActiveSkillTriggerProb(arg);
                break;
            case HeroFeatureType.ModifyPassiveSkillActionTriggerProb:
                ModifyPassiveSkillActionTriggerProb(arg);
                break;
            case HeroFeatureType.HeroProtection:
                HeroProtection(arg);
                break;
            case HeroFeatureType.SkillCDRate:
                SkillCDRate(arg);
                break;
            case HeroFeatureType.ModifyProp:
                ModifyProp(arg);
                break;
            case HeroFeatureType.AddInitLife:
                AddInitLife(arg);
                break;
            case HeroFeatureType.AddGoldIntervals:
                AddGoldIntervals(arg);
                break;
            case HeroFeatureType.AddInitMovePoint:
                AddInitMovePoint(arg);
                break;
            case HeroFeatureType.TreasureMap:
                TreasureMap(arg);
                break;
            case HeroFeatureType.ResetHeroSkillCD:
                ResetHeroSkillCD(arg);
                break;
            case HeroFeatureType.AddMaxPlaceCount:
                AddMaxPlaceCount(arg);
                break;
            case HeroFeatureType.ClearDefenseOnSheep:
                ClearDefenseOnSheep(arg);
                break;
        }
    }

    /// <summary>
    /// Scales a shared buff by the number of matching towers. On each matching spawn, every
    /// matching tower found in battle.Towers receives the buff with its overlay set to that count.
    /// On each matching despawn, the remaining towers are recounted and their overlay is reset.
    /// </summary>
    private void MoreMystery(FeatureArg arg) {
        // The buff ID is fixed once at Init, and both handlers capture it.
        int buffID = (int)BattleFunc.GetArg<Fix64>(arg.ActionArgs1, arg.Level);
        battle.BattleEvent.TowerSpawn += (Tower tower) => {
            if (!tower.IsMatchTags(arg.TargetArgs)) {
                return;
            }
            List<Unit> list = new List<Unit>();
            foreach (Unit unit in battle.Towers) {
                if (!unit.IsMatchTags(arg.TargetArgs)) {
                    continue;
                }
                list.Add(unit);
            }
            foreach (Unit unit in list) {
                // Each tower on the list gets AddBuff, and then its overlay is set to the list
                // size; for example, three matching towers each end with overlay 3.
                Buff buff = unit.BuffManager.AddBuff(null, buffID, Fix64.Zero, arg.Level);
                buff.SetOverlay(list.Count);
            }
        };
        battle.BattleEvent.TowerDespawn += (Tower tower) => {
            if (!tower.IsMatchTags(arg.TargetArgs)) {
                return;
            }
            List<Unit> list = new List<Unit>();
            foreach (Unit unit in battle.Towers) {
                // The departing tower is left out of the count, so when one of three leaves, the
                // other two drop to overlay 2.
                if (unit == tower) {
                    continue;
                }
                if (!unit.IsMatchTags(arg.TargetArgs)) {
                    continue;
                }
                list.Add(unit);
            }
            foreach (Unit unit in list) {
                Buff buff = unit.BuffManager.GetBuff(buffID);
                buff.SetOverlay(list.Count);
            }
        };
    }

    /// <summary>
    /// Affects only active skills whose definition ID equals ActionArgs1 at this level.
    /// </summary>
    private void UnlockSkill(FeatureArg arg) {
        int skillID = (int)BattleFunc.GetArg<Fix64>(arg.ActionArgs1, arg.Level);
        battle.BattleEvent.ActiveSkillInited += (ActiveSkill activeSkill) => {
            if (activeSkill.ActiveSkillDefine.id == skillID) {
                // A level-0 feature leaves the skill locked and any higher level unlocks it; this
                // is why InitHeroFeature lets level-0 UnlockSkill entries through.
                activeSkill.Islocked = arg.Level == 0;
            }
        };
    }

    /// <summary>
    /// Towers and the hero are both checked against the same target tags at spawn.
    /// </summary>
    private void AddBuff(FeatureArg arg) {
        battle.BattleEvent.TowerSpawn += (Tower  tower)=> {
            InnerAddBuff(arg, tower);
        };
        battle.BattleEvent.HeroSpawn += (Hero hero) => {
            InnerAddBuff(arg, hero);
        };
    }

    private void InnerAddBuff(FeatureArg arg,Unit unit) {
        if (!unit.IsMatchTags(arg.TargetArgs)) {
            return;
        }
        int buffID = (int)BattleFunc.GetArg<Fix64>(arg.ActionArgs1, arg.Level);
        // The battle's hero is given as the buff source whether the target is a tower or the hero.
        unit.BuffManager.AddBuff(battle.Hero, buffID, Fix64.Zero, arg.Level);
    }

    /// <summary>
    /// Edits the damage by reference, so each matching handler multiplies whatever value earlier
    /// handlers left. Two 10% features turn 100 into 121.
    /// </summary>
    private void AmplifyDamage(FeatureArg arg) {
        battle.BattleEvent.DamageEvent += (Unit source, Unit target, ref Fix64 damageValue, DamageType damageType) => {
            // Damage from non-tower sources, including a null source, is left unchanged.
            if (source == null || !(source is Tower)) {
                return;
            }
            if (!source.IsMatchTags(arg.SourceArgs)) {
                return;
            }
            if (!target.IsMatchTags(arg.TargetArgs)) {
                return;
            }
            Fix64 raiseRate = BattleFunc.GetArg<Fix64>(arg.ActionArgs1, arg.Level);
            // The raise rate is a percentage: 20 turns 100 damage into 120, and a negative rate
            // reduces damage.
            damageValue = damageValue * (1 + raiseRate / 100);
        };
    }

    private void AddSkill(FeatureArg arg) {
        battle.BattleEvent.TowerSpawn += (Tower tower)=> {
            InnerAddSkill(arg, tower);
        };
        battle.BattleEvent.HeroSpawn += (Hero hero) => {
            InnerAddSkill(arg, hero);
        };
    }

    private void InnerAddSkill(FeatureArg arg, Unit unit) {
        if (!unit.IsMatchTags(arg.TargetArgs)) {
            return;
        }
        // A non-empty ActionArgs1 acts as a whitelist of definition IDs: a tower's define ID for
        // towers, the hero define ID otherwise. An empty list lets through every unit that matches
        // the tags.
        if (arg.ActionArgs1.Count > 0) {
            int heroID = 0;
            if (unit is Tower) {
                heroID = (unit as Tower).Prop.TowerDefine.id;
            } else {
                // Any unit that is not a Tower is cast to Hero; the only callers are the tower and
                // hero spawn handlers.
                heroID = (unit as Hero).Prop.HeroDefine.id;
            }
            if (!arg.ActionArgs1.Contains((Fix64)heroID)) {
                return;
            }
        }
        int skillID = (int)BattleFunc.GetArg<Fix64>(arg.ActionArgs2, arg.Level);
        // ActionArgs3[0] chooses whether the skill ID from ActionArgs2 is added as an active or a
        // passive skill.
        bool isActive = Config.IsActiveSkill(arg.ActionArgs3[0]);
        if (isActive) {
            unit.AddActiveSkill(skillID, arg.Level);
        } else {
            unit.AddPassiveSkill(skillID,arg.Level);
        }
    }

    //给技能加动作
    private void AddSkillAction(FeatureArg arg) {
        // The skill kind, the target skill ID and the action ID list are all computed once at Init
        // and captured, so changes to arg afterwards do not reach the handler.
        bool actionForActive = Config.IsActiveSkill(arg.ActionArgs3[0]);
        int ID = (int)BattleFunc.GetArg<Fix64>(arg.ActionArgs1, arg.Level);
        List<int> actionIDList = new List<int>();
        foreach (Fix64 fix64 in arg.ActionArgs2) {
            actionIDList.Add((int)fix64);
        }
        if (actionForActive) {
            battle.BattleEvent.ActiveSkillInited += (ActiveSkill activeSkill)=> {
                if (activeSkill.ActiveSkillDefine.id != ID) {
                    return;
                }
                foreach (int actionID in actionIDList) {
                    activeSkill.AddSkillAction(actionID, arg.Level);
                }

            };
        } else {
            battle.BattleEvent.PassiveSkillInited += (PassiveSkill passiveSkill)=> {
                if (passiveSkill.passiveSkillDefine.id != ID) {
                    return;
                }
                foreach (int actionID in actionIDList) {
                    passiveSkill.AddSkillAction(actionID, arg.Level);
                }
            };
        }
    }

    //移除技能动作
    private void RemoveSkillAction(FeatureArg arg) {
        // Mirrors AddSkillAction with the same argument layout but removes the listed actions.
        // Because removal takes no level, the feature level only affects which skill ID is chosen.
        bool actionForActive = Config.IsActiveSkill(arg.ActionArgs3[0]);
        int ID = (int)BattleFunc.GetArg<Fix64>(arg.ActionArgs1, arg.Level);
        List<int> actionIDList = new List<int>();
        foreach (Fix64 fix64 in arg.ActionArgs2) {
            actionIDList.Add((int)fix64);
        }
        if (actionForActive) {
            battle.BattleEvent.ActiveSkillInited += (ActiveSkill activeSkill) => {
                if (activeSkill.ActiveSkillDefine.id != ID) {
                    return;
                }
                foreach (int actionID in actionIDList) {
                    activeSkill.RemoveSkillAction(actionID);
                }
            };
        } else {
            battle.BattleEvent.PassiveSkillInited += (PassiveSkill passiveSkill) => {
                if (passiveSkill.passiveSkillDefine.id != ID) {
                    return;
                }
                foreach (int actionID in actionIDList) {
                    passiveSkill.RemoveSkillAction(actionID);
                }
            };
        }
    }

    //修改技能动作参数
    private void ModifyActionArgs(FeatureArg arg) {
        // ActionArgs1 lists the action IDs to change, ActionArgs3[0] picks active or passive
        // actions, ActionArgs4[0] is a 1-based index into the action's argument list, and
        // ActionArgs2 gives a percentage.
        List<int> idList = arg.ActionArgs1.ConvertAll((Fix64 x) => (int)x);
        bool isActiveSkill = Config.IsActiveSkill(arg.ActionArgs3[0]);
        int argIndex = (int)arg.ActionArgs4[0];
        Fix64 value = BattleFunc.GetArg<Fix64>(arg.ActionArgs2, arg.Level);
        battle.BattleEvent.SkillActionInited += (BaseSkillAction skillAction)=> {
            bool active = skillAction is ActiveSkillAction;
            // An action of the other kind is skipped even if its ID appears in the list.
            if (isActiveSkill != active) {
                return;
            }
            int actionID;
            if (active) {
                ActiveSkillAction castAction = skillAction as ActiveSkillAction;
                actionID = castAction.ActionDefine.id;
            } else {
                PassiveSkillAction castAction = skillAction as PassiveSkillAction;
                actionID = castAction.ActionDefine.id;
            }
            if (!idList.Contains(actionID)) {
                return;
            }
            // Scales the chosen argument by (100 + value) / 100. With value 30 and an argument of
            // 10, the result is 13; with value -100 the argument becomes 0. An index of 1
            // addresses ActionArgs[0].
            skillAction.ActionArgs[argIndex-1] = ((100 + value) / 100) * skillAction.ActionArgs[argIndex - 1];
        };
    }

    //改变主动技能的作用目标
    private void ModifyTargetArgs(FeatureArg arg) {
        List<int> idList = arg.ActionArgs1.ConvertAll((Fix64 x) => (int)x);
        battle.BattleEvent.ActiveSkillInited += (ActiveSkill activeSkill) => {
            if (!idList.Contains(activeSkill.ActiveSkillDefine.id)) {
                return;
            }
            // Replaces the skill's targets with ExtendTargetArgs instead of merging with them; if
            // several features match, the last handler to run wins.
            activeSkill.TargetArgs = arg.ExtendTargetArgs;
        };
    }

    //修改主动技能触发概率
    private void ModifyActiveSkillTriggerProb(FeatureArg arg) {
        List<int> idList = arg.ActionArgs1.ConvertAll((Fix64 x) => (int)x);
        battle.BattleEvent.ActiveSkillInited += (ActiveSkill activeSkill) => {
            if (!idList.Contains(activeSkill.ActiveSkillDefine.id)) {
                return;
            }
            // Multiplies the trigger value by a percentage, so 50 makes it 1.5 times larger;
            // several matching features compound.
            activeSkill.SkillTriggerProp *= 1 + BattleFunc.GetArg<Fix64>(arg.ActionArgs2, arg.Level) / 100;
        };
    }

    //修改被动技能动作 触发概率
    private void ModifyPassiveSkillActionTriggerProb(FeatureArg arg) {
        List<int> idList = arg.ActionArgs1.ConvertAll((Fix64 x) => (int)x);
        battle.BattleEvent.SkillActionInited += (BaseSkillAction skillAction)=> {
            // Active skill actions are ignored here; only passive actions listed in ActionArgs1
            // are scaled.
            if (skillAction is PassiveSkillAction) {
                PassiveSkillAction actionCast = skillAction as PassiveSkillAction;
                if (!idList.Contains(actionCast.ActionDefine.id)) {
                    return;
                }
                actionCast.SkillTriggerProp *= 1 + BattleFunc.GetArg<Fix64>(arg.ActionArgs2, arg.Level) / 100;
            }
        };
    }

    //对于英雄的护盾
    private void HeroProtection(FeatureArg arg) {
        battle.BattleEvent.HeroSpawn += (Hero hero) => {
            // Protection values are assigned, not added, so when several HeroProtection features
            // exist, the one subscribed last decides the result.
            hero.Prop.Protection = (int)BattleFunc.GetArg<Fix64>(arg.ActionArgs1, arg.Level);
            hero.Prop.ProtectionMin = (int)BattleFunc.GetArg<Fix64>(arg.ActionArgs2, arg.Level);
        };
    }

    //技能冷却
    private void SkillCDRate(FeatureArg arg) {
        List<int> idList = arg.ActionArgs1.ConvertAll((Fix64 x) => (int)x);
        battle.BattleEvent.ActiveSkillInited += (ActiveSkill activeSkill) => {
            if (!idList.Contains(activeSkill.ActiveSkillDefine.id)) {
                return;
            }
            // Additive, unlike the multiplicative trigger changes: two features of 10 raise
            // SkillCDRate by 20.
            activeSkill.SkillCDRate += BattleFunc.GetArg<Fix64>(arg.ActionArgs2, arg.Level);
        };
    }

    /// <summary>
    /// Level and ID list recorded by ModifyProp and returned by PropFeature.
    /// </summary>
    public class PropFeatureArg {
        public int level;
        public List<int> IDList;
    }

    private void ModifyProp(FeatureArg arg) {
        // Changes nothing by itself; it only records the level and the ActionArgs2 IDs under the
        // key for later PropFeature lookups.
        propFeatureDict.Add((int)arg.ActionArgs1[0], new PropFeatureArg {
            level= arg.Level,
            IDList = arg.ActionArgs2.ConvertAll((Fix64 x) => (int)x)
        });
    }

    /// <summary>
    /// Returns null when no ModifyProp feature used this prop ID.
    /// </summary>
    public PropFeatureArg PropFeature(int propID) {
        if (propFeatureDict.ContainsKey(propID)) {
            return propFeatureDict[propID];
        } else {
            return null;
        }
    }

    private void AddInitLife(FeatureArg arg) {
        battle.BattleEvent.HeroSpawn += (Hero hero) => {
            // When life recovery is disabled for the battle, the bonus is skipped completely.
            if (!battle.BattleProperty.CanLifeRecover) {
                return;
            }
            int life = (int)BattleFunc.GetArg<Fix64>(arg.ActionArgs1, arg.Level);
            // The max is raised and life is refilled to the new max; a hero at 7/10 with +3 ends
            // at 13/13.
            hero.Prop.MaxLife += life;
            hero.Prop.Life = hero.Prop.MaxLife;
        };
    }

    /// <summary>
    /// Sets up the first tick at Init; after that the object[] overload keeps rescheduling itself.
    /// </summary>
    private void AddGoldIntervals(FeatureArg arg) {
        Fix64 raiseRate = BattleFunc.GetArg<Fix64>(arg.ActionArgs1, arg.Level);
        Fix64 Interval = BattleFunc.GetArg<Fix64>(arg.ActionArgs2, arg.Level);
        battle.BattleTimer.TimeOut(Interval, new OnTimeOutWithArgs(AddGoldIntervals), new object[] { raiseRate, Interval });
    }

    private void AddGoldIntervals(object[] data) {
        Fix64 raiseRate = (Fix64)data[0];
        Fix64 Interval = (Fix64)data[1];
        // The percentage is applied to the current gold, so it compounds: 10% turns 100 into 110,
        // then 121.
        battle.Gold = battle.Gold * (1 + raiseRate / 100);
        // Each tick schedules the next one with the same rate and interval, so the effect repeats
        // for as long as the battle timer keeps running.
        battle.BattleTimer.TimeOut(Interval, new OnTimeOutWithArgs(AddGoldIntervals), new object[] { raiseRate, Interval });
    }

    private void AddInitMovePoint(FeatureArg arg) {
        // The move point bonus is computed once and added at every hero spawn.
        int mp = (int)BattleFunc.GetArg<Fix64>(arg.ActionArgs1, arg.Level);
        battle.BattleEvent.HeroSpawn += (Hero hero) => {
            hero.Prop.MovePoint += mp;
        };
    }

    private void TreasureMap(FeatureArg arg) {
        battle.BattleEvent.HeroSpawn += (Hero hero) => {
            Map map = battle.Map;
            MapInfo mapIfo = map.mapInfo;

            // ActionArgs1[0] and ActionArgs1[1] give the range for the number of treasures.
            int treasureCount = battle.Random.Next((int)arg.ActionArgs1[0], (int)arg.ActionArgs1[1]);
            // A cell counts as free when it exists, allows troops, has a walkable brush and the
            // map currently accepts troops there.
            Predicate<MapGridInfo> HasTower = (MapGridInfo gridInfo) => {
                //当前地块可放置 & 行走地块数量 & 地块上没有建造的宝箱
                return gridInfo != null && gridInfo.CanSetTroops && gridInfo.BrushDefine.CanWalk && map.CanSetTroops(new BattleGrid(gridInfo.GridPosX, gridInfo.GridPosY));
            };
            //获取宝箱的父地块分别是 左上,左下,右下,
            List<BattleGrid> parentList = new List<BattleGrid> {
                new BattleGrid(1,0),
                new BattleGrid(0,1),
                new BattleGrid(1,1),
            };
            // A cell (x,y) qualifies when it and its three offset cells, which together form a 2x2
            // block, are all free. Only the three offset cells are collected, not (x,y) itself;
            // for example, a passing block at (2,3) adds (3,3), (2,4) and (3,4).
            List<BattleGrid> mapGridList = new List<BattleGrid>();
            // MapRight and MapUp are exclusive bounds of the scan.
            for (int i = mapIfo.MapLeft; i < mapIfo.MapRight; i++) {
                for (int j = mapIfo.MapDown; j < mapIfo.MapUp; j++) {
                    int x = i;
                    int y = j;
                    MapGridInfo gridInfo = map.GetGridInfo(new BattleGrid(x, y));
                    if (!HasTower(gridInfo)) {
                        continue;
                    }
                    bool find = true;
                    foreach (BattleGrid offset in parentList) {
                        MapGridInfo parentGrid = map.GetGridInfo(x + offset.x, y + offset.y);
                        if (!HasTower(parentGrid)) {//检测父地块是否可放置
                            find = false;
                            break;
                        }
                    }
                    if (find) {
                        foreach (BattleGrid offset in parentList) {
                            BattleGrid battleGrid = new BattleGrid(x + offset.x, y + offset.y);
                            if (!mapGridList.Contains(battleGrid)) {
                                mapGridList.Add(battleGrid);
                            }
                        }
                    }
                }
            }
            // When there are fewer candidates than treasures, the extra calls return early.
            for (int i = 0; i < treasureCount; i++) {
                CreateOneTreasure(arg, mapGridList);
            }
        };
    }

    private void CreateOneTreasure(FeatureArg arg, List<BattleGrid> mapGridList) {
        // With no candidate cells left, no treasure is placed.
        if (mapGridList.Count == 0) {
            return;
        }
        MapInfo mapIfo = battle.Map.mapInfo;
        BattleGrid grid = mapGridList[battle.Random.Next(mapGridList.Count)];//坐标
        bool isDimond = battle.Random.IsHit(50);
        List<ItemModel> list = new List<ItemModel>();
        if (isDimond) {
            // The amount comes from the ActionArgs2 range in this branch and from the ActionArgs3
            // range in the other, each paired with its own item ID.
            int count = battle.Random.Next((int)arg.ActionArgs2[0], (int)arg.ActionArgs2[1]);//钻石
            list.Add(new ItemModel(200001, count));
        } else {
            int count = battle.Random.Next((int)arg.ActionArgs3[0], (int)arg.ActionArgs3[1]);
            list.Add(new ItemModel(200002, count));
        }
        battle.Map.AddOneTreasure(grid, list);
        // The chosen cell is removed so no later treasure reuses it; its neighbours stay
        // available.
        mapGridList.Remove(grid);
    }

    //重置技能
    private void ResetHeroSkillCD() {
        // Zeroes the cooldown of every hero active skill triggered by CD or CDRandom, skipping
        // normal attacks.
        for (int i = 0; i < battle.Hero.ActiveSkills.Count; i++) {
            ActiveSkill activeSkill = battle.Hero.ActiveSkills[i];
            if (activeSkill is NormalAttack) {
                continue;
            }
            if (activeSkill.SkillTriggerType == SkillTriggerType.CD || activeSkill.SkillTriggerType == SkillTriggerType.CDRandom) {
                activeSkill.CD = Fix64.Zero;
            }
        }
    }

    /// <summary>
    /// At hero spawn, hooks every non-normal-attack skill of battle.Hero. When any of them starts,
    /// a hit on ActionArgs1[0] resets all eligible cooldowns, including the cooldown of the skill
    /// that just started.
    /// </summary>
    private void ResetHeroSkillCD(FeatureArg arg) {
        battle.BattleEvent.HeroSpawn += (Hero hero) => {
            foreach (ActiveSkill activeSkill in battle.Hero.ActiveSkills) {
                if (activeSkill is NormalAttack) {
                    continue;
                }
                activeSkill.OnSkillStart += () => {
                    if (battle.Random.IsHit(arg.ActionArgs1[0])) {
                        ResetHeroSkillCD();
                    }
                };
            }
        };
    }

    //地图位置最大放置数量
    private void AddMaxPlaceCount(FeatureArg arg) {
        int count = (int)BattleFunc.GetArg<Fix64>(arg.ActionArgs2, arg.Level);
        // ActionArgs1[0] is passed as the key, with the count taken from ActionArgs2 at the
        // feature level.
        battle.BattleProperty.AddMaxPlaceCount((int)arg.ActionArgs1[0], count);
    }

    //当怪物被变形绵羊后，移除防御加成
    private void ClearDefenseOnSheep(FeatureArg arg) {
        // Removes the panel defense rates when a monster becomes a sheep and adds them back when
        // it changes back. The two steps cancel only if the panel rates stay the same in between.
        battle.BattleEvent.ShapeChanged += (Monster monster, bool beSheep) => {
            if (beSheep) {
                monster.Prop.PDEFRateBuff -= monster.Prop.PanelPDEFRate;
                monster.Prop.MDEFRateBuff -= monster.Prop.PanelMDEFRate;
            } else {
                monster.Prop.PDEFRateBuff += monster.Prop.PanelPDEFRate;
                monster.Prop.MDEFRateBuff += monster.Prop.PanelMDEFRate;
            }
        };
    }

    #endregion

    /// <summary>
    /// Flattened action definition plus level. TargetArgs filters the affected units, SourceArgs
    /// filters damage sources in AmplifyDamage, and ExtendTargetArgs supplies the replacement
    /// targets in ModifyTargetArgs.
    /// </summary>
    private class FeatureArg {
        public int Level;
        public HeroFeatureType featureType;
        public List<Fix64> ActionArgs1;//动作参数1
        public List<Fix64> ActionArgs2;//动作参数2
        public List<Fix64> ActionArgs3;//动作参数3
        public List<Fix64> ActionArgs4;//动作参数4
        public TargetArgs TargetArgs;//目标参数
        public TargetArgs SourceArgs;//原型参数
        public TargetArgs ExtendTargetArgs;//扩展目标参数
    }
}
