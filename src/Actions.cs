/*
 * Runs skill actions and manages the life cycle of battle units: heroes, monsters, towers and
 * dummy units. DoSkillAction reads an action's argument array and picks a branch by its
 * SkillAction kind, calling Damage, the heal methods, Kill and the spawn and despawn methods in
 * this class. Spawning builds the logic unit, takes its view from a PoolManager pool, links unit
 * and view to each other and gives the unit an ID from a counter shared by all unit kinds.
 * Despawning marks the unit dead, pays gold for kills and returns views to their pools, often
 * after a delay. Lifetimes and delayed steps are scheduled on battle.BattleTimer rather than run
 * at once.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using PathologicalGames;

using table;

using XLua;

public class Actions
{
    /// <summary>
    /// Owning battle; every spawn, timer, random roll, event and log call in this class goes
    /// through it.
    /// </summary>
    Battle battle;

    /// <summary>
    /// Last ID handed out to a hero, monster, tower or dummy; it is pre-incremented, so the first
    /// unit gets 1. SpawnSampleTower sets ID 0 and does not touch this counter.
    /// </summary>
    public int unitID;
    /// <summary>
    /// Separate counter that only SpawnTower advances, written to Prop.TowerID; sprite and sample
    /// towers do not get one.
    /// </summary>
    public int towerUnitID;


    /// <summary>
    /// Per-way spawn counters, indexed by MonsterDefine.Way, so Way must be 0 to 3. Each starts at
    /// -1, so the first increment yields 0.
    /// </summary>
    int[] ways = new[] { -1, -1, -1, -1 };
    /// <summary>
    /// Number of lanes per way. A monster's lane is its way counter modulo this count: way 2 cycles
    /// lanes 0, 1, 2, 0 and so on, and ways 0 and 3 always give lane 0.
    /// </summary>
    int[] wayCount = new[] { 1, 2, 3, 1 };

    public Actions(Battle battle)
    {
        this.battle = battle;
        unitID = 0;
    }

    /// <summary>
    /// Shortcut to the shared table config used to look up hero, monster, tower, grid and model
    /// definitions by ID.
    /// </summary>
    public static Config config { get { return ResManager.Config; } }

    /// <summary>
    /// Runs one skill action against a target and returns false only when a normal attack misses or
    /// a DoActiveSkill target skill is not valid; every other path returns true. Arguments come
    /// from ActionArgs. Integer arguments are truncated through a long cast, and enum arguments are
    /// stored as numbers. Kinds with no case here do nothing and return true.
    /// </summary>
    public bool DoSkillAction(Unit unit, Unit target, BaseSkillAction baseSkillAction)
    {
        BaseSkillAction sa = baseSkillAction;
        Fix64[] args = sa.ActionArgs;
        SkillAction targetAction;
        int level;

        // Anything that is not an ActiveSkillAction is cast to PassiveSkillAction, so the action
        // must be one of the two. Level comes from whichever wrapper it is and is later passed on
        // to AddBuff.
        if (sa is ActiveSkillAction)
        {
            ActiveSkillAction aa = sa as ActiveSkillAction;
            targetAction = aa.ActionDefine.SkillAction;
            level = aa.Level;
        }
        else
        {
            PassiveSkillAction aa = sa as PassiveSkillAction;
            targetAction = aa.ActionDefine.SkillAction;
            level = aa.Level;
        }

        switch (targetAction)
        {
            case SkillAction.Damage:
                {
                    // args[0] is a flat amount and args[1] is the DamageType stored as a number.
                    Fix64 damageValue = args[0];

                    if (unit is Hero)
                    {
                        // For a hero source, the flat amount is scaled by the hero's WaveHPGrowUP,
                        // for example 50 times 1.2 gives 60.
                        damageValue *= ((Hero)unit).Prop.WaveHPGrowUP;
                    }
                    DamageType damageType = (DamageType)(long)args[1];

                    Damage(unit, target as Monster, damageValue, damageType);
                    break;
                }
            case SkillAction.DamageWithAttack:
                {
                    // A zero or negative percent falls back to 100. Example: args[0] = 150 and
                    // Attack 40 give 1.5 * 40 = 60; args[0] = 0 gives 40.
                    Fix64 per = args[0] > Fix64.Zero ? args[0] : 100;
                    Fix64 damageValue = per / 100 * unit.Prop.Attack;

                    // args[1] = 0 means "use the source's normal attack damage type"; any other
                    // value is cast to DamageType directly.
                    DamageType damageType = (DamageType)(args[1] != Fix64.Zero ? (long)args[1] : (int)unit.Prop.GetNormalDamageType());
                    Damage(unit, target as Monster, damageValue, damageType);
                    break;
                }
            case SkillAction.DamageWithMaxHP:
                {
                    Monster monsterTarget = target as Monster;
                    Fix64 per = args[0];
                    // Percent of the target's max HP. Example: args[0] = 10 and MaxHP 2000 give
                    // 200. With args[2] = 150 the clamp below lowers it to 150; with args[2] at 0
                    // or less there is no cap. The target must be a Monster.
                    Fix64 damageValue = per / 100 * monsterTarget.Prop.MaxHP;
                    DamageType damageType = (DamageType)(long)args[1];

                    Fix64 clampMaxValue = args[2];
                    if (clampMaxValue > Fix64.Zero)
                    {
                        Fix64 maxDamage = clampMaxValue;
                        damageValue = BattleFunc.Clamp(damageValue, Fix64.Zero, maxDamage);
                    }
                    Damage(unit, monsterTarget, damageValue, damageType);
                    break;
                }
            case SkillAction.DamageWithCurHP:
                {
                    Monster monsterTarget = target as Monster;
                    Fix64 per = args[0];
                    // Same as the max-HP case, but based on the target's current HP. Example:
                    // args[0] = 20 and HP 500 give 100 before the optional cap in args[2].
                    Fix64 damageValue = per / 100 * monsterTarget.Prop.HP;
                    DamageType damageType = (DamageType)(long)args[1];

                    Fix64 clampMaxValue = args[2];
                    if (clampMaxValue > Fix64.Zero)
                    {
                        Fix64 maxDamage = clampMaxValue;
                        damageValue = BattleFunc.Clamp(damageValue, Fix64.Zero, maxDamage);
                    }
                    Damage(unit, monsterTarget, damageValue, damageType);
                    break;
                }
            case SkillAction.DamageWithNormalAttack:
                {
                    // Reuses the damage stored by this unit's last NormalAttack action, which is
                    // the value before defence. Example: a stored 150 with args[0] = 40 deals 60
                    // before defence.
                    Fix64 totalScore = unit.NormalAttack.Damage;
                    DamageType normalDamageType = unit.Prop.GetNormalDamageType();
                    Fix64 finalDamage = totalScore * args[0] / 100;
                    battle.Actions.Damage(unit, target as Monster, finalDamage, normalDamageType);
                    break;
                }
            case SkillAction.AddBuff:
                {
                    // args[0] is the buff ID and args[1] the chance passed to AddBuff. The acting
                    // unit is the buff source, and the skill level goes with it.
                    int buffid = (int)(long)args[0];
                    Fix64 prob = args[1];
                    target.BuffManager.AddBuff(unit, buffid, prob, level, Fix64.Zero);
                    break;
                }
            case SkillAction.Kill:
                {
                    // Routes by runtime type. Monsters go through the monster Kill (with gold),
                    // towers are despawned and heroes lose life. Any other unit type is ignored.
                    if (target is Monster)
                    {
                        Kill(target as Monster);
                    }
                    else if (target is Tower)
                    {
                        DespawnTower(target as Tower);
                    }
                    else if (target is Hero)
                    {
                        Kill(target as Hero);
                    }
                    break;
                }
            case SkillAction.RemoveBuff:
                {
                    // Removes a single buff ID from args[0]. A zero or negative args[1] falls back
                    // to a lifetime argument of 1000.
                    int lifeTime = args[1] > Fix64.Zero ? (int)(long)args[1] : 1000;

                    target.BuffManager.RemoveBuff(new List<int> { (int)(long)args[0] }, lifeTime);
                    break;
                }
            case SkillAction.Transfer:
                {
                    Fix64 rate = args[0];

                    Monster monster = target as Monster;
                    // Speed used for the move. It is the current MoveSpd or, when that is zero,
                    // the panel move speed, times args[0]. Example: speed 3 and rate 0.2 give 0.6,
                    // which is raised to the floor of 1.
                    Fix64 pathMoveSpd = monster.Prop.MoveSpd;

                    if (pathMoveSpd == Fix64.Zero)
                    {
                        pathMoveSpd = monster.Prop.PanelMoveSpd;
                    }

                    Fix64 transferSpd = pathMoveSpd * rate;
                    if (transferSpd < Fix64.One)
                    {
                        transferSpd = Fix64.One;
                    }
                    // The monster is paused and moved by the truncated speed in the negative
                    // direction through its run state. A timer clears IsPause after args[1]. The
                    // target must be a Monster whose FSM has a MonsterRunState.
                    monster.IsPause = true;
                    var monsterRunState = monster.Fsm.GetState(MonsterState.MonsterRun) as MonsterRunState;
                    monsterRunState.TranMonster(-(int)(long)transferSpd);
                    battle.BattleTimer.TimeOut(args[1], () => { monster.IsPause = false; });
                    break;
                }
            case SkillAction.ResetSkillCD:
                {
                    // Clears the cooldown of up to args[0] skills that are still cooling down.
                    // Normal attacks and skills not triggered by CD or CDRandom are skipped. The
                    // counter is incremented before it is compared, so a maxCount of 0 or less
                    // never matches and every eligible skill is reset.
                    int ResetCount = 0;
                    int maxCount = (int)(long)args[0];
                    for (int i = 0; i < target.ActiveSkills.Count; i++)
                    {
                        ActiveSkill skill = target.ActiveSkills[i];
                        if (skill is NormalAttack)//普通攻击不行
                        {
                            continue;
                        }
                        if (skill.SkillTriggerType != SkillTriggerType.CD && skill.SkillTriggerType != SkillTriggerType.CDRandom)//只刷新只有cd或者是随机cd的技能
                        {
                            continue;
                        }
                        if (skill.CD <= Fix64.Zero)// 冷却完成的不必再设置
                        {
                            continue;
                        }
                        skill.CD = 0;
                        ResetCount++;
                        if (ResetCount == maxCount)
                        {
                            break;
                        }
                    }
                    break;
                }
            case SkillAction.Heal:
                {
                    // args[1] picks the mode: 1 treats args[0] as a percent of max HP, and 2 as a
                    // flat amount. Any other value heals nothing. The target must be a Monster.
                    int healType = (int)(long)args[1];
                    if (healType == 1)//固定百分比
                    {
                        Fix64 healRatePre = args[0] / 100;
                        Monster monster = target as Monster;
                        HealByRate(monster, healRatePre);
                    }
                    else if (healType == 2)//固定数量
                    {
                        Fix64 value = args[0];
                        Monster monster = target as Monster;
                        HealByValue(monster, value);
                    }
                    break;
                }
            case SkillAction.HealWithWave:
                {
                    // Self-heal of the acting monster. Example: args[0] = 10, MaxHP 1000 and
                    // CurWave 0 give 1000 * 0.1 / (5 + 1 * 2) = about 14.3, times MoveSpd. At
                    // CurWave 2 the divisor is 11. The acting unit must be a Monster.
                    Fix64 per = args[0] / 100;
                    Monster monster = unit as Monster;

                    Fix64 heal = monster.Prop.MaxHP * per / (5 + (battle.SpawnManager.CurWave + 1) * 2) * monster.Prop.MoveSpd;
                    HealByValue(monster, heal);
                    break;
                }
            case SkillAction.BuildTower:
                {
                    // Places a temporary sprite tower at the skill's fire position. args[3] is
                    // added to both x and y, and args[2] is passed on as the percent of the
                    // owner's panel attack the tower gets. It requires an ActiveSkillAction,
                    // because FirePos is read from its active skill.
                    int towerID = (int)(long)args[0];
                    Fix64 towerDuration = args[1];
                    Fix64 damagePer = args[2];
                    Fix64 offsetPos = args[3];

                    FixVector2 firePos = (sa as ActiveSkillAction).activeSkill.FirePos;
                    SpawnSpriteTower(towerID, unit, new FixVector2(firePos.x + offsetPos, firePos.y + offsetPos), towerDuration, 1, damagePer);
                    break;
                }
            case SkillAction.CameraShake:
                {
                    ThinksquirrelSoftware.Utilities.CameraShake cameraShake = battle.GameCamera.GetComponent<ThinksquirrelSoftware.Utilities.CameraShake>();
                    // args[0] to args[3] are passed to the camera shake as count, distance, speed
                    // and decay, while the component's other settings are kept.
                    cameraShake.DoShake((int)(long)args[0], cameraShake.shakeAmount, cameraShake.rotationAmount, (float)args[1], (float)args[2], (float)args[3], cameraShake.guiShakeModifier, cameraShake.multiplyByTimeScale);

                    // The XShake component is added only the first time and is then configured
                    // again from the same four arguments on each call.
                    if (battle.GameCamera.GetComponent<XShake>() == null)
                    {
                        battle.GameCamera.gameObject.AddComponent<XShake>();
                    }

                    XShake Xshake = battle.GameCamera.GetComponent<XShake>();
                    Xshake.battle = battle;
                    Xshake.RCamera = battle.GameCamera.gameObject.GetComponent<RtsCamera>();
                    Xshake.TimeLength = (float)args[0];
                    Xshake.ShakeRange = (float)args[1];
                    Xshake.Frequency = (float)args[2];
                    Xshake.Damping = (float)args[3];


                    break;
                }
            case SkillAction.FireEffect:
                {
                    int effectID = (int)(long)args[0];

                    table.EffectDefine def = ResManager.Config.GetEffectByid(effectID);

                    FixVector2 firePos = (sa as ActiveSkillAction).activeSkill.FirePos;
                    // Spawns every effect name listed for the effect ID at the fire position, at a
                    // fixed height of 0.2. It requires an ActiveSkillAction.
                    foreach (var eff in def.EffectName)
                    {
                        PoolManager.Pools["Effect"].Spawn(eff, new UnityEngine.Vector3((float)firePos.x, 0.2f, (float)firePos.y), Quaternion.identity);
                    }

                    break;
                }
            case SkillAction.SpawnMonster:
                {
                    int spawnMonsterID = (int)(long)args[0];

                    table.MonsterDefine spawnMonsterDefine = ResManager.Config.GetMonsterByid(spawnMonsterID);

                    Fix64 duration = args[1];

                    Fix64 horizontalOffset = args[2];

                    // Growth factors default to 1. A monster source passes on its own HP and gold
                    // growth, so spawned minions scale with it.
                    Fix64 hpGrouwUp = Fix64.One;
                    Fix64 goldGrouwUp = Fix64.One;
                    if (unit is Monster)
                    {
                        hpGrouwUp = (unit as Monster).Prop.HpGrowUp;
                        goldGrouwUp = (unit as Monster).Prop.GoldGrowUp;
                    }
                    // An offset of at least one in size is read as a number of path steps. The
                    // source's path index is moved by the truncated offset and clamped into the
                    // valid path range. Example: index 10 with offset -3 spawns at path grid 7.
                    if (Fix64.Abs(horizontalOffset) >= Fix64.One)
                    {
                        int firstIndex = battle.Map.InPathIndex(unit);
                        firstIndex += (int)(long)horizontalOffset;
                        firstIndex = BattleFunc.Clamp(firstIndex, 0, battle.Map.ValidEndIndex);

                        var spawnmap = new FixVector2((Fix64)battle.Map.Path[firstIndex].x, (Fix64)battle.Map.Path[firstIndex].y);

                        SpawnMonster(spawnMonsterID, spawnmap, duration, hpGrouwUp, goldGrouwUp, false, true);
                    }
                    else
                    {
                        // A smaller offset is a shift of the source's own position along the axis
                        // of its current path segment: x for left or right segments, y otherwise.
                        // On the last valid path index there is no next grid to compare, so the
                        // unshifted position is used.
                        FixVector2 map = BattleFunc.ToFixVector2(unit.Prop.Pos);
                        int firstIndex = battle.Map.InPathIndex(unit);
                        if (firstIndex < battle.Map.ValidEndIndex)
                        {
                            Dir dir = BattleFunc.GetDir(battle.Map.Path[firstIndex], battle.Map.Path[firstIndex + 1]);
                            if (dir == Dir.Left || dir == Dir.Right)
                            {
                                map.x += horizontalOffset;
                            }
                            else
                            {
                                map.y += horizontalOffset;
                            }
                        }
                        SpawnMonster(spawnMonsterID, map, duration, hpGrouwUp, goldGrouwUp, false, true);
                    }
                    break;
                }
            case SkillAction.NormalAttack:
                {
                    // The target must be a Monster. Unless the attacker ignores misses, the
                    // monster's MissRate is rolled as a chance. A miss shows the "miss" effect and
                    // returns false without dealing damage.
                    Monster monster = target as Monster;
                    NormalAttack normalAttack = unit.NormalAttack;

                    if (!unit.Prop.IsNoMiss && battle.Random.IsHit((int)monster.Prop.MissRate))
                    {
                        PoolManager.Pools["Effect"].Spawn("miss", BattleFunc.ToVector3(monster.Prop.Pos), Quaternion.identity);
                        return false;
                    }

                    // A crit adds CritDamageRate as a percent. Attack 100 with crit rate 50 gives
                    // 150, and a roll on MaxAttackPropRateBuff swaps the base for MaxAttack first.
                    Fix64 critRate = normalAttack.IsCrit ? unit.Prop.CritDamageRate : Fix64.Zero;

                    if (normalAttack.IsCrit)
                    {
                        PoolManager.Pools["Effect"].Spawn("crit", BattleFunc.ToVector3(unit.Prop.Pos), Quaternion.identity);
                        PoolManager.Pools["Effect"].Spawn("crithit", BattleFunc.ToVector3(monster.Prop.Pos), Quaternion.identity);
                    }

                    Fix64 temp = unit.Prop.Attack;

                    if (battle.Random.IsHit(unit.Prop.MaxAttackPropRateBuff))
                    {
                        temp = unit.Prop.MaxAttack;
                    }
                    Fix64 totalScore = temp * (1 + critRate / 100);

                    DamageType normalDamageType = unit.Prop.GetNormalDamageType();
                    battle.Actions.Damage(unit, monster, totalScore, normalDamageType, monster.Prop.IgnorePDEFRate, monster.Prop.IgnoreMDEFRate);

                    // The amount before defence is stored on the normal attack so that the
                    // DamageWithNormalAttack and chain variants can reuse it, and listeners for
                    // the landed attack receive it.
                    normalAttack.Damage = totalScore;
                    normalAttack.DispatchNormalAttackLand(monster, totalScore);
                    break;
                }
            case SkillAction.DamageChain:
                {
                    Fix64 damageValue = args[0];
                    DamageType damageType = (DamageType)(long)args[1];

                    // Bonus per bullet jump already made. Example: 100 damage, args[2] = 20 and 3
                    // jumps give 100 * (1 + 3 * 0.2) = 160. It requires an ActiveSkillAction.
                    Fix64 per = args[2] / 100;
                    int jump = (sa as ActiveSkillAction).BulletJumpCount;

                    damageValue = damageValue * (1 + jump * per);
                    Damage(unit, target as Monster, damageValue, damageType);
                    break;
                }
            case SkillAction.DamageChainWithNormalAttack:
                {
                    // Same jump scaling as DamageChain, but based on the damage stored by the last
                    // normal attack and using the unit's normal damage type.
                    Fix64 totalScore = unit.NormalAttack.Damage;
                    DamageType normalDamageType = unit.Prop.GetNormalDamageType();
                    Fix64 per = args[0] / 100;
                    int jump = (sa as ActiveSkillAction).BulletJumpCount;

                    totalScore = totalScore * (1 + jump * per);
                    Damage(unit, target as Monster, totalScore, normalDamageType);
                    break;
                }
            case SkillAction.DoActiveSkill:
                {
                    // Forces the target into its skill state with the skill from args[0]. If that
                    // skill is not valid, the action stops and returns false. A target that is not
                    // a tower, monster or hero is left unchanged.
                    int skillID = (int)(long)args[0];
                    var activeSkill = target.GetActiveSkillByID(skillID);
                    if (!activeSkill.IsValid(true))
                    {
                        return false;
                    }
                    if (target is Tower)
                    {
                        target.Fsm.ChangeState(TowerState.Skill, activeSkill);
                    }
                    else if (target is Monster)
                    {
                        target.Fsm.ChangeState(MonsterState.Skill, activeSkill);
                    }
                    else if (target is Hero)
                    {
                        target.Fsm.ChangeState(HeroState.Skill, activeSkill);
                    }
                    break;
                }
            case SkillAction.Delay:
                {
                    Fix64 delay = args[0];
                    int actionID = (int)(long)args[1];
                    // Runs another action of the same skill, args[1], after args[0]. The lambda
                    // holds on to the skill action and looks the target action up only when the
                    // timer fires.
                    battle.BattleTimer.TimeOut(delay, () =>
                    {
                        if (sa is ActiveSkillAction)
                        {
                            (sa as ActiveSkillAction).activeSkill.GetAction(actionID).DoAction();
                        }
                        else if (sa is PassiveSkillAction)
                        {
                            (sa as PassiveSkillAction).passiveSkill.GetAction(actionID).DoAction();
                        }
                    });
                    break;
                }
            case SkillAction.CreateDummy:
                {
                    // Creates a positionless-view dummy at the fire position that lives for
                    // args[0] (0 means no expiry) and gives itself buff args[1] at the current
                    // level. It requires an ActiveSkillAction.
                    Fix64 duration = args[0];
                    int addBuffID = (int)(long)args[1];

                    FixVector2 firePos = (sa as ActiveSkillAction).activeSkill.FirePos;

                    Unit dummyUnit = SpawnDummyUnit(firePos, duration);

                    dummyUnit.BuffManager.AddBuff(dummyUnit, addBuffID, Fix64.Zero, level, Fix64.Zero);
                    break;
                }
            case SkillAction.FireEffectOnUnit:
                {
                    int effectID = (int)(long)args[0];

                    table.EffectDefine def = ResManager.Config.GetEffectByid(effectID);

                    // Effect position is the target's position raised by the model height that
                    // matches the effect's first attach point. Any other attach value adds
                    // nothing. Only the first effect name is spawned.
                    FixVector3 FirePos = target.Prop.Pos;

                    Fix64 height = Fix64.Zero;
                    if (def.AttachPos[0] == AttachPos.Center)
                    {
                        height = target.Prop.Center;
                    }
                    else if (def.AttachPos[0] == AttachPos.Foot)
                    {
                        height = target.Prop.Foot;
                    }
                    else if (def.AttachPos[0] == AttachPos.Head)
                    {
                        height = target.Prop.Head;
                    }
                    FirePos.y += height;

                    PoolManager.Pools["Effect"].Spawn(def.EffectName[0], BattleFunc.ToVector3(FirePos), Quaternion.identity);
                    break;
                }
            case SkillAction.AddTag:
                {
                    int tagID = (int)(long)args[0];
                    target.Tags.AddTags(new int[] { tagID });
                    break;
                }
            case SkillAction.RemoveTag:
                {
                    int tagID = (int)(long)args[0];
                    target.Tags.RemoveTags(new int[] { tagID });
                    break;
                }
            case SkillAction.TimeControl:
                {
                    // Only works while the unit is in a SkillState. The running skill's current
                    // cooldown is copied to every non-normal-attack skill, including the running
                    // one, so they all come off cooldown together.
                    if (!(unit.Fsm.CurrentClassState is SkillState))
                    {
                        break;
                    }
                    else
                    {
                        Fix64 cd = (unit.Fsm.CurrentClassState as SkillState).ActiveSkill.CD;
                        foreach (var skill in unit.ActiveSkills)
                        {
                            if (skill is NormalAttack)
                            {
                                continue;
                            }
                            skill.CD = cd;
                        }
                        break;
                    }
                }
        }
        return true;
    }

    /// <summary>
    /// Applies damage after defence and returns whether the monster died. An already-dead target
    /// returns true and nothing happens. Magic damage is reduced by MDEFRate percent and physical
    /// damage by PDEFRate percent, and each reduction is dropped on a successful ignore roll. Other
    /// types are not reduced. Example: 100 magic damage against MDEFRate 30 gives 70, or 100 when
    /// the ignore roll hits.
    /// </summary>
    public bool Damage(Unit source, Monster target, Fix64 damageValue, DamageType damageType, Fix64 IgonrePDEFRate, Fix64 IgonreMDEFRate)
    {
        if (target.IsDead)
        {
            return true;
        }

        Fix64 finalValue = damageValue;
        if (damageType == DamageType.Magic)
        {
            Fix64 mdefRate = target.Prop.MDEFRate / 100;
            if (battle.Random.IsHit((int)IgonreMDEFRate))
            {
                mdefRate = Fix64.Zero;
            }
            finalValue = damageValue * (1 - mdefRate);
        }
        else if (damageType == DamageType.Physic)
        {
            Fix64 pdefRate = target.Prop.PDEFRate / 100;
            if (battle.Random.IsHit((int)IgonrePDEFRate))
            {
                pdefRate = Fix64.Zero;
            }
            finalValue = damageValue * (1 - pdefRate);
        }
        // Listeners receive the amount by reference and may change it before HP is changed. On
        // death the monster is despawned with gold.
        battle.BattleEvent.DispatchDamage(source, target, ref finalValue, damageType);
        target.DispatchAttacked(source);

        bool dead = target.ChangeHP(-finalValue);
        if (dead)
        {
            DespawnMonster(target, true);
        }
        return dead;
    }

    /// <summary>
    /// Damage with no chance of ignoring defence.
    /// </summary>
    public bool Damage(Unit source, Monster target, Fix64 damageValue, DamageType damageType)
    {
        return Damage(source, target, damageValue, damageType, Fix64.Zero, Fix64.Zero);
    }

    /// <summary>
    /// healRate is a fraction of max HP, not a percent. 0.25 on MaxHP 800 gives 200 before the heal
    /// bonus. Dead targets are skipped.
    /// </summary>
    public void HealByRate(Monster target, Fix64 healRate)
    {
        if (target.IsDead)
        {
            return;
        }
        Fix64 finalValue = target.Prop.MaxHP * healRate;
        HealByValue(target, finalValue);
    }

    public void HealByValue(Monster target, Fix64 healValue)
    {
        if (target.IsDead)
        {
            return;
        }
        // HealRateBuff is a percent bonus. 100 healing with a buff of 20 gives 120. Dead targets
        // are skipped.
        healValue = healValue * (1 + target.Prop.HealRateBuff / 100);
        target.ChangeHP(healValue);
    }

    public void Kill(Monster target)
    {
        // IsDead is set directly rather than taken from ChangeHP's result, and DespawnMonster then
        // pays the kill gold.
        target.ChangeHP(-10000);
        target.IsDead = true;
        DespawnMonster(target, true);
    }

    public void Kill(Hero hero)
    {
        // Removes hero life through ChangeLife, whose second argument is passed as true.
        hero.ChangeLife(-10000, true);
    }

    /// <summary>
    /// Creates the hero, its pooled model, a road sign with its own collider and range indicator,
    /// and its box collider. It then faces the second-to-last path grid and moves toward the last
    /// one, so the map path must hold at least two grids. Init runs before the ID is assigned.
    /// </summary>
    public Hero SpawnHero(int heroID, FixVector2 pos)
    {
        table.HeroDefine def = config.GetHeroByid(heroID);
        var hero = new Hero(battle, def);
        hero.Prop.Pos = new FixVector3(pos.x, hero.Prop.Height, pos.y);


        List<BattleGrid> grids = battle.Map.Path;

        SpawnPool pool = PoolManager.Pools["Unit"];

        GameObject heroGO = pool.Spawn(hero.Prop.HeroDefine.Model, new Vector3((float)hero.Prop.Pos.x, (float)hero.Prop.Height, (float)hero.Prop.Pos.z), Quaternion.identity).gameObject;

        XUtility.SetLayerRecursively(heroGO, "Hero");

        UnitView unitView = null;
        unitView = XUtility.AddMissingComponent<UnitView>(heroGO);

        hero.View = unitView;
        unitView.Unit = hero;

        // Holder object under the battle root for the signpost and range. The signpost collider is
        // fixed at 0.8 on each side, and the sign starts hidden.
        var sGO = new GameObject("RoadSing");
        sGO.transform.parent = battle.BattleGo.transform;

        Transform sTr = sGO.transform;

        Transform roadSignGo = PoolManager.Pools["Effect"].Spawn("signpost", sTr);
        roadSignGo.gameObject.name = "signpost";


        BoxCollider bc = XUtility.AddMissingComponent<BoxCollider>(roadSignGo.gameObject);
        bc.size = new Vector3(0.8f, 0.8f, 0.8f);
        bc.center = new Vector3(0, 0, 0);

        var rGO = new GameObject("RangeGo");
        rGO.transform.parent = sTr;

        BattleRange bR = BattleRange.CreateHeroRange(rGO.transform, hero);


        hero.SetRoadSign(sTr, bR);
        hero.SetRoadSignVisible(false);

        XUtility.SetLayerRecursively(sGO, "Hero");

        SetBoxCollider(heroGO, def.Model);
        FixVector2 firstPos = new FixVector2((Fix64)grids[grids.Count - 2].x, (Fix64)grids[grids.Count - 2].y);
        unitView.FaceToPos(firstPos, true);

        // The hero is stored on the battle before Init, so Init and the move below can reach it
        // through battle.Hero.
        battle.Hero = hero;
        hero.Init();
        hero.Prop.ID = ++unitID;

        battle.BattleLog.LogFile("spawnHero " + hero.Prop.ID);

        battle.Hero.MoveTo(grids[grids.Count - 1]);

        return hero;
    }

    /// <summary>
    /// Converts the grid to fixed-point coordinates and forwards to the position overload.
    /// </summary>
    public Monster SpawnMonster(int monsterID, BattleGrid monsterPos, Fix64 duration, Fix64 hpGrowUp, Fix64 goldGrowUp, bool isPropSpawn = false, bool UseSpawnPos = false)
    {
        FixVector2 pos = new FixVector2((Fix64)monsterPos.x, (Fix64)monsterPos.y);
        return SpawnMonster(monsterID, pos, duration, hpGrowUp, goldGrowUp, isPropSpawn, UseSpawnPos);
    }

    /// <summary>
    /// Builds a monster with a model picked at random through battle.Random, creates its view and
    /// blood bar, adds it to battle.Monsters, and announces the spawn. A positive duration despawns
    /// it without gold unless it is already dead.
    /// </summary>
    public Monster SpawnMonster(int monsterID, FixVector2 monsterPos, Fix64 duration, Fix64 hpGrowUp, Fix64 goldGrowUp, bool isPropSpawn = false, bool UseSpawnPos = false)
    {
        table.MonsterDefine monsterDefine = config.GetMonsterByid(monsterID);
        int index = battle.Random.Next(monsterDefine.Model.Count);
        // Prop spawns scale HP by the wave difficulty over the monster's combat power. Before the
        // first wave (CurWave -1) the entry for key 1 is used, otherwise the entry for CurWave +
        // 1. Example: difficulty 300 and power 100 triple hpGrowUp.
        if (isPropSpawn)
        {
            if (battle.SpawnManager.CurWave == -1)
            {
                hpGrowUp *= battle.Map.mapInfo.WaveDifficultDic[1] / monsterDefine.CombatPower;
            }
            else
            {
                hpGrowUp *= battle.Map.mapInfo.WaveDifficultDic[battle.SpawnManager.CurWave + 1] / monsterDefine.CombatPower;
            }
        }
        string Model = monsterDefine.Model[index];
        var monster = new Monster(battle, monsterDefine, Model, hpGrowUp, goldGrowUp);
        monster.Prop.Pos = new FixVector3(monsterPos.x, monster.Prop.Height, monsterPos.y);
        monster.Prop.UseSpawnPos = UseSpawnPos;
        // Lane assignment: the way's counter is incremented and wrapped by its lane count (see
        // wayCount).
        ways[monsterDefine.Way]++;
        monster.Prop.Way = ways[monsterDefine.Way] % wayCount[monsterDefine.Way];

        SpawnMonsterView(monster, Model);

        // The monster is registered before Init, and the ID is assigned after it.
        battle.Monsters.Add(monster);
        monster.Init();
        monster.Prop.ID = ++unitID;

        if (duration > 0)
        {
            battle.BattleTimer.TimeOut(duration, () =>
            {
                if (monster.IsDead)
                {
                    return;
                }
                DespawnMonster(monster, false);
            });
        }

        battle.BattleEvent.DispatchMonsterSpawn(monster);

        battle.BattleLog.LogFile("spawnMonster " + monster.Prop.ID);
        return monster;
    }

    void SetBoxCollider(GameObject go, string model)
    {
        BoxCollider boxCollider = XUtility.AddMissingComponent<BoxCollider>(go);
        table.ModelDefine modelDef = ResManager.Config.GetModelByModel(model);
        // Cube collider whose side is twice the head-to-center height, with a lower limit of 0.1,
        // centred at center height. Head 1.5 and Center 1 give a side of 1.0.
        float size = Mathf.Max((float)(modelDef.Head - modelDef.Center) * 2, 0.1f);
        boxCollider.size = new Vector3(size, size, size);
        boxCollider.center = new Vector3(0, (float)modelDef.Center, 0);
    }

    /// <summary>
    /// Places a built tower through BuildManager. It returns null and creates no view when
    /// BuildManager returns null. needGold is passed on to BuildManager. A positive duration
    /// schedules a despawn, and 0, the default, keeps the tower.
    /// </summary>
    public Tower SpawnTower(int towerID, FixVector2 towerPos, Fix64 duration = default(Fix64), bool needGold = true)
    {
        table.TowerDefine def = config.GetTowerByid(towerID);
        // Fixed-point coordinates are truncated to integer grid cells.
        BattleGrid gridPos = new BattleGrid((int)towerPos.x, (int)towerPos.y);
        Tower tower = battle.BuildManager.BuildTower(towerID, gridPos, needGold);
        if (tower == null)
        {
            return tower;
        }
        tower.Prop.GridPos = gridPos;
        table.GridsDefine gridDef = config.GetGridsByID(def.GridID);
        // Half the footprint cell count. Exactly one keeps the position. Any other count shifts
        // both axes by a fixed raw fixed-point amount. Height includes the platform height of the
        // brush under the tile.
        int middleCount = gridDef.Grid.Count / 2;
        MapGridInfo info = battle.Map.GetGridInfo(towerPos);
        Fix64 height = info.BrushDefine.PlatformHeight;
        Fix64 towerheight = tower.Prop.Height + height;
        if (middleCount == 1)
        {
            tower.Prop.Pos = new FixVector3(towerPos.x, towerheight, towerPos.y);
        }
        else
        {
            tower.Prop.Pos = new FixVector3(towerPos.x + Fix64.FromRaw(2048L), towerheight, towerPos.y + Fix64.FromRaw(2048L));
        }
        Transform bornEffect = null;
        SpawnPool pool = PoolManager.Pools["Unit"];
        Vector3 spawnPos = BattleFunc.ToVector3(tower.Prop.Pos);
        GameObject gameObject = pool.Spawn(def.Model, spawnPos, Quaternion.identity).gameObject;

        XUtility.SetLayerRecursively(gameObject, "Tower");

        UnitView view = XUtility.AddMissingComponent<UnitView>(gameObject);
        tower.View = view;
        view.Unit = tower;
        view.PlayState(AnimState.stand);
        view.StopAnim();
        view.SetScale(def.Scale);

        // The new tower faces the nearest path grid.
        BattleGrid gridPath = battle.Map.GetNearestPath(tower);

        tower.View.FaceToPos(new FixVector2((Fix64)gridPath.x, (Fix64)gridPath.y), true);

        SpawnPool uiPool = PoolManager.Pools["UI"];
        // A tower with build time gets a building bar, the upgrade material and a "born" effect
        // while under construction.
        if (def.CostTime > 0)
        {
            BattleBuildingBar bar = uiPool.Spawn("BuildingBar").GetComponent<BattleBuildingBar>();

            bar.Init(battle.GameCamera, tower, def.CostTime, battle);
            view.SetToUpgradeMat();

            SpawnPool effPool = PoolManager.Pools["Effect"];

            bornEffect = BattleFunc.SpawnParticleEffect(effPool, "born", (tower.View as UnitView).transform);
            bornEffect.localPosition = UnityEngine.Vector3.zero;
        }
        // The damage panel is created only if that prefab is registered in the UI pool, and it
        // starts hidden.
        if (PoolManager.Pools["UI"].prefabs.ContainsKey("DamagePanel"))
        {
            Transform panelTr = uiPool.Spawn("DamagePanel");
            BattleTestDamagePanel bD = panelTr.GetComponent<BattleTestDamagePanel>();
            UIFollowTarget uiFollow = panelTr.GetComponent<UIFollowTarget>();
            bD.unit = tower;
            uiFollow.Camera = battle.GameCamera;
            uiFollow.Target = (view as UnitView).transform;
            uiFollow.AdjustPos = new UnityEngine.Vector2(0, 0);
            tower.DamagePanel = panelTr;
            bD.gameObject.SetActive(false);
        }


        tower.BattleRange = BattleRange.CreateTowerRange((view as UnitView).transform, tower);
        SetBoxCollider(gameObject, def.Model);
        view.PlayState(AnimState.stand);
        view.StopAnim();
        tower.Init();

        // With build time, StartWork and removal of the born effect both wait CostTime. Otherwise
        // the tower starts work at once.
        if (def.CostTime > 0)
        {
            battle.BattleTimer.TimeOut(def.CostTime, tower.StartWork);
            if (bornEffect != null)
            {
                battle.BattleTimer.TimeOut(def.CostTime, DespawnBornEffect, bornEffect);
            }
        }
        else
        {
            tower.StartWork();
        }
        tower.Prop.ID = ++unitID;
        tower.Prop.TowerID = ++towerUnitID;

        if (duration > 0)
        {
            battle.BattleTimer.TimeOut(duration, () =>
            {
                if (!tower.IsDead)
                {
                    DespawnTower(tower);
                }
            });
        }

        battle.BattleLog.LogFile("spawnTower", tower.Prop.ID);
        battle.BattleEvent.DispatchTowerBuild(tower);
        return tower;
    }

    void DespawnBornEffect(params object[] param)
    {
        // Timer callback; param[0] is the born effect Transform scheduled by SpawnTower.
        Transform effect = param[0] as Transform;
        BattleFunc.DespawnParticleEffect(PoolManager.Pools["Effect"], effect);
    }

    /// <summary>
    /// Creates a skill-made tower outside BuildManager. A negative duration returns null, 0 keeps
    /// it, and a positive value despawns it later. args[0] must be present and convertible to
    /// Fix64.
    /// </summary>
    public Tower SpawnSpriteTower(int towerID, Unit owner, FixVector2 towerPos, Fix64 duration, int level = 1, params object[] args)
    {
        if (duration < Fix64.Zero)
        {
            return null;
        }
        table.TowerDefine def = config.GetTowerByid(towerID);
        Tower tower = new Tower(battle, def, false, level);
        tower.Prop.GridPos = new BattleGrid((int)towerPos.x, (int)towerPos.y);
        tower.Prop.Pos = new FixVector3(towerPos.x, tower.Prop.Height, towerPos.y);



        // args[0] is a percent of the owner's panel attack. 50 with panel attack 80 to 120 gives
        // 40 to 60. Without an owner the tower's own values are kept.
        Fix64 damagePer = (Fix64)args[0] / 100;
        if (owner != null)
        {
            tower.Prop.panelMinAttack = owner.Prop.PanelMinAttack * damagePer;
            tower.Prop.panelMaxAttack = owner.Prop.PanelMaxAttack * damagePer;
        }
        tower.Init();

        SpawnPool pool = PoolManager.Pools["Unit"];
        Vector3 spawnPos = BattleFunc.ToVector3(tower.Prop.Pos);
        GameObject gameObject = pool.Spawn(def.Model, spawnPos, Quaternion.identity).gameObject;

        XUtility.SetLayerRecursively(gameObject, "Tower");

        UnitView view = XUtility.AddMissingComponent<UnitView>(gameObject);
        tower.View = view;
        view.Unit = tower;

        view.StopAnim();
        view.SetScale(def.Scale);
        view.PlayState(AnimState.startup);

        tower.BattleRange = BattleRange.CreateTowerRange(view.transform, tower);

        tower.Init();
        if (def.CostTime > 0)
        {
            battle.BattleTimer.TimeOut(def.CostTime, tower.StartWork);
        }
        else
        {
            tower.StartWork();
        }
        tower.Prop.ID = ++unitID;

        if (duration > 0)
        {
            battle.BattleTimer.TimeOut(duration, () =>
            {
                if (!tower.IsDead)
                {
                    DespawnTower(tower);
                }
            });
        }

        battle.BattleLog.LogFile("spawnSpriteTower " + tower.Prop.ID);

        return tower;
    }

    /// <summary>
    /// Display-only tower at the origin. It gets ID 0, starts no work, has no collider and no
    /// timers, and is not placed through BuildManager.
    /// </summary>
    public Tower SpawnSampleTower(int towerID)
    {
        table.TowerDefine def = config.GetTowerByid(towerID);
        Tower tower = new Tower(battle, def, true);
        tower.Prop.Pos = new FixVector3(Fix64.Zero, tower.Prop.Height, Fix64.Zero);
        SpawnPool pool = PoolManager.Pools["Unit"];

        GameObject gameObject = pool.Spawn(def.Model).gameObject;
        UnitView view = XUtility.AddMissingComponent<UnitView>(gameObject);
        tower.View = view;
        view.Unit = tower;
        view.SetScale(def.Scale);
        tower.BattleRange = BattleRange.CreateTowerRange(view.transform, tower);
        view.PlayState(AnimState.stand);
        tower.Prop.ID = 0;
        return tower;
    }

    /// <summary>
    /// Removes a monster. It is marked dead and disposed first. With addGold it pays kill gold and
    /// score and plays the dead effect, and the death animation delays releasing the view. The dead
    /// event is sent last.
    /// </summary>
    public void DespawnMonster(Monster monster, bool addGold = false)
    {
        battle.BattleLog.LogFile("despawnMonster " + monster.Prop.ID);
        monster.IsDead = true;
        monster.Dispose();

        Fix64 finalValue = Fix64.Zero;
        if (addGold)
        {
            // Gold is base gold times both percent bonuses. Gold 10, GoldRateBuff 50 and
            // KillGoldRate 20 give 10 * 1.5 * 1.2 = 18. Score uses only GoldRateBuff.
            finalValue = monster.Prop.MonsterDefine.Gold * (1 + monster.Prop.GoldRateBuff / 100) * (1 + battle.BattleProperty.KillGoldRate / 100);

            battle.Gold += finalValue;
            battle.BattleResult.KillMonsterScore += monster.Prop.MonsterDefine.Score * (monster.Prop.GoldRateBuff / 100 + 1);
            battle.BattleResult.GetGold += finalValue;
        }
        // The floating gold icon needs at least 1 gold and passes the condition in the existing
        // comment. The amount shown is truncated to an integer.
        if (addGold && finalValue >= Fix64.One)
        {
            if (battle.BattleInfo.IsReplay || (battle.BattleInfo.Playerinfo.uid == PlayerSystem.Instance.m_player.m_player_id && battle.BattleInfo.IsPvp || !battle.BattleInfo.IsPvp))//加载存档类型是回放或者战斗记录中对战用户的ID和当前账户用户ID是一样或者不是PVP类型时添加图标（加载存档类型不是回放且对战用户的ID和当前账户用户ID不一样且是Pvp类型时不添加图标）
            {
                Transform panelTr = PoolManager.Pools["UI"].Spawn("TipsAddItem");
                panelTr.GetComponent<ItemIcon>().UpdateIcon(new ItemModel { m_id = 200002, m_count = (int)finalValue });
                panelTr.SetPos(battle.GameCamera.WorldToScreenPoint(monster.View.transform.position));
            }
        }

        PoolManager.Pools["UI"].Despawn(monster.BloodBar.transform);
        monster.View.DespawnEffect();

        if (!string.IsNullOrEmpty(monster.Prop.MonsterDefine.DeadSFX))
        {
            BattleFunc.PlaySound(monster.Prop.MonsterDefine.DeadSFX);
        }
        if (!string.IsNullOrEmpty(monster.Prop.MonsterDefine.DeadEffect) && addGold)
        {
            PoolManager.Pools["Effect"].Spawn(monster.Prop.MonsterDefine.DeadEffect, BattleFunc.ToVector3(monster.Prop.Pos), Quaternion.identity);
        }
        // With a death animation the view is released after 10, otherwise after 0.2. A despawn
        // without gold always takes the short delay.
        bool despawnLater = false;
        if (addGold)
        {
            bool hasDeadAnim = monster.View.PlayState(AnimState.death);
            if (hasDeadAnim)
            {
                despawnLater = true;
                battle.BattleTimer.TimeOut(10, DespawnUnit, monster.View.transform);
            }
        }
        if (!despawnLater)
        {
            battle.BattleTimer.TimeOut((Fix64)0.2f, DespawnUnit, monster.View.transform);
        }
        monster.DispatchDead();
    }

    /// <summary>
    /// Removes a tower from BuildManager and releases its building bar and range indicator. The
    /// view is released after 5 if a death animation plays, and at once otherwise. The despawn and
    /// dead events are sent last.
    /// </summary>
    public void DespawnTower(Tower tower)
    {
        battle.BattleLog.LogFile("despawnTower " + tower.Prop.ID);
        if (tower == null)
        {
            BattleLog.LogError("despawnTower tower is null");
        }
        tower.IsDead = true;
        tower.Dispose();

        battle.BuildManager.RemoveTower(tower);

        if (tower.BuildingBar != null)
        {
            PoolManager.Pools["UI"].Despawn(tower.BuildingBar);
            tower.BuildingBar = null;
        }

        if (tower.BattleRange != null)
        {
            PoolManager.Pools["Effect"].Despawn(tower.BattleRange.transform);
            tower.BattleRange = null;
        }

        tower.View.DespawnEffect();

        bool hasDeadAnim = tower.View.PlayState(AnimState.death);

        if (hasDeadAnim)
        {
            battle.BattleTimer.TimeOut(5, DespawnUnit, tower.View.transform);
        }
        else
        {
            PoolManager.Pools["Unit"].Despawn(tower.View.transform);
        }


        if (!string.IsNullOrEmpty(tower.Prop.TowerDefine.DeadSfx))
        {
            BattleFunc.PlaySound(tower.Prop.TowerDefine.DeadSfx);
        }
        battle.BattleEvent.DispatchTowerDespawn(tower);
        tower.DispatchDead();
    }

    /// <summary>
    /// Timer callback that returns a view to the Unit pool. A first argument that is not a
    /// Transform is ignored.
    /// </summary>
    void DespawnUnit(params object[] objects)
    {
        Transform unitSprite = objects[0] as Transform;
        if (unitSprite != null)
        {
            PoolManager.Pools["Unit"].Despawn(unitSprite);
        }
    }

    /// <summary>
    /// Creates a dummy unit with a blank model and a bare view under the battle's dummy root, not
    /// taken from a pool. A positive duration only marks it dead when it expires.
    /// </summary>
    public Unit SpawnDummyUnit(FixVector2 pos, Fix64 duration = default(Fix64))
    {
        Unit dummyUnit = new Unit(battle);
        dummyUnit.Prop = new UnitProperty(battle, dummyUnit, 1, string.Empty);

        dummyUnit.Prop.Pos = new FixVector3(pos.x, Fix64.Zero, pos.y);
        ModelDefine modelDef = new ModelDefine();
        dummyUnit.Prop.ModelDefine = modelDef;
        if (duration > 0)
        {
            battle.BattleTimer.TimeOut(duration, () => { dummyUnit.IsDead = true; });
        }

        battle.Dummys.Add(dummyUnit);
        dummyUnit.Prop.ID = ++unitID;
        battle.BattleLog.LogFile("spawnDummyUnit " + dummyUnit.Prop.ID);
        GameObject dummyGo = new GameObject();
        UnitView view = dummyGo.AddComponent<UnitView>();
        dummyGo.transform.parent = battle.DummyGo.transform;
        dummyUnit.View = view;
        view.Unit = dummyUnit;
        return dummyUnit;
    }

    public void DespawnDummyUnit(Unit dummy)
    {
    }

    /// <summary>
    /// Releases a monster's blood bar, effects and view without any death handling, gold or events.
    /// </summary>
    public void DespawnView(Monster monster)
    {
        PoolManager.Pools["UI"].Despawn(monster.BloodBar.transform);
        monster.View.DespawnEffect();
        PoolManager.Pools["Unit"].Despawn(monster.View.transform);
    }

    /// <summary>
    /// Builds a monster's view at ground height. It adds the blood bar, sizes the collider and sets
    /// the model on the properties. Changing the model later means calling this again, as
    /// SpawnSheep does.
    /// </summary>
    public void SpawnMonsterView(Monster monster, string model)
    {
        table.MonsterDefine mDef = monster.Prop.MonsterDefine;


        SpawnPool pool = PoolManager.Pools["Unit"];
        Vector3 pos = new Vector3((float)monster.Prop.Pos.x, 0, (float)monster.Prop.Pos.z);
        GameObject monsterGO = pool.Spawn(model, pos, Quaternion.identity).gameObject;
        XUtility.SetLayerRecursively(monsterGO, "Monster");
        UnitView unitView = null;
        unitView = XUtility.AddMissingComponent<UnitView>(monsterGO);

        monster.View = unitView;
        unitView.Unit = monster;
        unitView.State = AnimState.run;

        SpawnPool uiPool = PoolManager.Pools["UI"];
        Transform tr = uiPool.Spawn("BloodBar");
        // HPLevel picks the blood bar width from these five entries, so it must be 0 to 4. The bar
        // follows the head attach point and starts hidden.
        float[] sizes = { 0.5f, 0.7f, 1.0f, 1.5f, 2.0f };
        int index = (int)mDef.HPLevel;
        tr.localScale = new Vector3(sizes[index], 1, 1);
        UIFollowTarget follow = tr.GetComponent<UIFollowTarget>();
        follow.AdjustPos = new Vector2(0, 10);
        follow.Target = unitView.GetAttachTr(AttachPos.Head);
        follow.Camera = battle.GameCamera;
        BloodBar bar = tr.GetComponent<BloodBar>();
        monster.BloodBar = bar;
        tr.gameObject.SetActive(false);
        bar.Init();


        SetBoxCollider(monsterGO, model);
        monster.Prop.SetModel(model);

    }

    public void SpawnSheep(Monster monster)
    {
        table.MonsterDefine def = monster.Prop.MonsterDefine;

        string model = string.Empty;
        // Tag 22 selects the fly variant of the model.
        if (monster.Tags.HasTag(7))//大怪物
        {
            if (monster.Tags.HasTag(22))
            {
                model = "bigflysheep";
            }
            else
            {
                model = "bigsheep";
            }
        }
        else
        {
            if (monster.Tags.HasTag(22))
            {
                model = "flysheep";
            } 
            else
            {
                model = "sheep";
            }
        }
        SpawnMonsterView(monster, model);
    }

}
