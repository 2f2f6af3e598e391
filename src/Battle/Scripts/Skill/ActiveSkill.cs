/*
 * Several fields carry state from one step to the next. FindTarget writes Targets and FirePos,
 * which StartSkill, StartAction and EndSkill then act on. CD restarts both when a cast begins and
 * when a random trigger misses. Actions are grouped by trigger time (start, fire, end), and each
 * phase runs only its own group, iterating over a copy of the list so the list can change during
 * the loop. Init must run after construction to build the actions. A skill missing from the config
 * becomes a locked shell that IsStateValid always rejects.
 */
using System;
using System.Collections.Generic;
using table;

/// <summary>
/// 单位的主动技能：冷却、选取目标、施放（进入 SkillState）、发射子弹并在命中时执行技能动作。
/// Flow: IsValid() (CD ready, state allows, targets found, random trigger) → SkillState → StartSkill →
/// StartAction at the animation's attack time → bullets → DispatchBulletHit → actions → EndSkill.
/// </summary>
public class ActiveSkill
{
    public Unit unit;
    public Battle battle;
    public ActiveSkillDefine ActiveSkillDefine;
    public int Level;
    /// <summary> 选取目标的条件（英雄特性可以替换） </summary>
    public TargetArgs TargetArgs;
    public SkillTriggerType SkillTriggerType;
    /// <summary> 剩余冷却时间（秒） </summary>
    public Fix64 CD;
    /// <summary> 冷却缩短（百分比，英雄特性） </summary>
    public Fix64 SkillCDRate;
    /// <summary> 触发概率（百分比） </summary>
    public Fix64 SkillTriggerProp;
    /// <summary> 随机触发概率的倍率（百分比），施放后回到 100 </summary>
    public int SkillRandomRate = 100;
    /// <summary> 未解锁（科技/英雄特性） </summary>
    public bool Islocked;
    public List<Unit> Targets = new List<Unit>();
    /// <summary> 施放点（目标位置、玩家拖放的位置或子弹命中点） </summary>
    public FixVector2 FirePos;
    public List<ActiveSkillAction> activeSkillActions = new List<ActiveSkillAction>();
    /// <summary> 正在施放 </summary>
    public bool IsCasting;

    public event Action OnSkillStart;
    public event Action OnSkillEnd;

    private Dictionary<int, ActiveSkillAction> otherActions = new Dictionary<int, ActiveSkillAction>();

    public ActiveSkill(Unit unit, int skillID, int level)
    {
        this.unit = unit;
        battle = unit.battle;
        Level = level;
        ActiveSkillDefine = ResManager.Config.GetActiveSkillByid(skillID);
        if (ActiveSkillDefine == null)
        {
            // 配置里没有的技能：保留一个空壳，永远不会施放
            global::BattleLog.LogError("active skill not in config: " + skillID);
            ActiveSkillDefine = new ActiveSkillDefine { id = skillID };
            // Locked so the state check fails at every frame and the shell is never cast.
            Islocked = true;
        }
        TargetArgs = ActiveSkillDefine.TargetArgs;
        SkillTriggerProp = GetTriggerProb(ActiveSkillDefine.TriggerProbability, level);
        // A probability under 100 makes each ready check roll for the trigger; 100 or more fires
        // whenever the cooldown and targets allow.
        SkillTriggerType = SkillTriggerProp < (Fix64)100 ? SkillTriggerType.CDRandom : SkillTriggerType.CD;
        // CD starts at delayCD, so the first cast waits that long; later casts wait TotalCD.
        CD = ActiveSkillDefine.delayCD;
    }

    private static Fix64 GetTriggerProb(List<Fix64> probs, int level)
    {
        // No probability list means a plain cooldown skill that always triggers.
        if (probs == null || probs.Count == 0)
        {
            return (Fix64)100;
        }
        return BattleFunc.GetArg<Fix64>(probs, level);
    }

    /// <summary> 建立动作并通知（英雄特性在这时增删动作、改参数） </summary>
    public void Init()
    {
        foreach (var actionID in ActiveSkillDefine.ActionList)
        {
            AddSkillAction(actionID, Level);
        }
        // Dispatched after all table actions exist, so listeners see the full list and can change
        // it.
        battle.BattleEvent.DispatchActiveSkillInit(this);
    }

    public void AddSkillAction(int actionID, int level)
    {
        // Unknown action ids are logged and skipped, so one bad row does not stop the rest of the
        // skill.
        if (ResManager.Config.GetActiveSkillActionByid(actionID) == null)
        {
            global::BattleLog.LogError("active skill action not in config: " + actionID);
            return;
        }
        var action = new ActiveSkillAction(this, actionID, level);
        activeSkillActions.Add(action);
        battle.BattleEvent.DispatchSkillActonInited(action);
    }

    public void RemoveSkillAction(int actionID)
    {
        // Removes every action with that id from the main list, duplicates included.
        activeSkillActions.RemoveAll(a => a.ActionDefine.id == actionID);
    }

    /// <summary> 技能里的动作；不在动作列表里的（如“延时”动作引用的）按需建立 </summary>
    public ActiveSkillAction GetAction(int actionID)
    {
        for (int i = 0; i < activeSkillActions.Count; i++)
        {
            if (activeSkillActions[i].ActionDefine.id == actionID)
            {
                return activeSkillActions[i];
            }
        }
        ActiveSkillAction action;
        // Actions outside the list are built once per id and cached, so later calls share the same
        // instance and its state.
        if (!otherActions.TryGetValue(actionID, out action))
        {
            action = new ActiveSkillAction(this, actionID, Level);
            otherActions.Add(actionID, action);
            battle.BattleEvent.DispatchSkillActonInited(action);
        }
        return action;
    }

    public bool IsCDReady
    {
        get { return CD <= Fix64.Zero; }
    }

    /// <summary> 满冷却时间 </summary>
    public Fix64 TotalCD
    {
        get
        {
            // SkillCDRate is a percent cut: cd 10 with rate 30 gives 7; a rate of 100 or more
            // gives 0.
            Fix64 cd = ActiveSkillDefine.cd * (100 - SkillCDRate) / 100;
            return cd < Fix64.Zero ? Fix64.Zero : cd;
        }
    }

    /// <summary> 冷却速度加成（百分比） </summary>
    protected virtual Fix64 CDSpeedBuff
    {
        get { return unit.Prop.SkillCDRateBuff; }
    }

    /// <summary> 每逻辑帧：冷却 </summary>
    public virtual void Update()
    {
        if (CD > Fix64.Zero)
        {
            // CDSpeedBuff is a percent: +50 removes 1.5 seconds of cooldown per second, and -100
            // or lower freezes it.
            Fix64 speed = (100 + CDSpeedBuff) / 100;
            if (speed < Fix64.Zero)
            {
                speed = Fix64.Zero;
            }
            CD -= BattleDefine.FrameLen * speed;
            // Clamped at zero so IsCDReady holds and no negative remainder is carried over.
            if (CD < Fix64.Zero)
            {
                CD = Fix64.Zero;
            }
        }
    }

    /// <summary>
    /// 单位状态是否允许施放（活着、已解锁、未眩晕；普攻未被禁止，技能未被沉默），checkCD 时还要冷却完毕
    /// </summary>
    public bool IsStateValid(bool checkCD = true)
    {
        if (unit.IsDead || Islocked || unit.Prop == null)
        {
            return false;
        }
        if (unit.Prop.Stun > 0)
        {
            return false;
        }
        // Normal attacks are blocked by ForbidAttack and other skills by Silence; Stun, checked
        // above, blocks both.
        if (this is NormalAttack)
        {
            if (unit.Prop.ForbidAttack > 0)
            {
                return false;
            }
        }
        else if (unit.Prop.Silence > 0)
        {
            return false;
        }
        if (checkCD && !IsCDReady)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 自动施放的判断：状态和冷却允许，找得到目标，随机触发成功。force 时不看冷却和随机。
    /// A failed random trigger restarts the cooldown.
    /// </summary>
    public bool IsValid(bool force = false)
    {
        // force skips only the cooldown here; the state checks still apply.
        if (!IsStateValid(!force))
        {
            return false;
        }
        var pos = unit.Prop.Pos.ToFixVector2();
        if (TargetArgs.Target == TargetType.Target)
        {
            // Single-target skills refresh the unit's watched target first, because FindTarget
            // reads it.
            unit.WatchTarget();
        }
        var targets = FindTarget(pos);
        // Caster skills pass even with no targets, keeping FirePos at the unit's own position as
        // set by FindTarget.
        if (TargetArgs.Target != TargetType.Caster)
        {
            // A MinTargetNum of 0 or 1 both mean at least one target.
            int min = ActiveSkillDefine.MinTargetNum > 1 ? ActiveSkillDefine.MinTargetNum : 1;
            if (targets.Count < min)
            {
                return false;
            }
            // The first target's position becomes the cast point.
            FirePos = targets[0].Prop.Pos.ToFixVector2();
        }
        if (!force && SkillTriggerType == SkillTriggerType.CDRandom)
        {
            // Example: probability 20, SkillRandomRate 150 and a +5 buff give 20 * 150 / 100 + 5 =
            // 35 percent.
            Fix64 prob = SkillTriggerProp * SkillRandomRate / 100 + unit.Prop.SkillTriggerProbBuff;
            if (!battle.Random.IsHit(prob))
            {
                // A miss restarts the full cooldown, so the next roll waits TotalCD.
                CD = TotalCD;
                return false;
            }
        }
        return true;
    }

    /// <summary> 以 firePos 为施放点选取目标，结果存入 Targets </summary>
    public List<Unit> FindTarget(FixVector2 firePos)
    {
        FirePos = firePos;
        List<Unit> option;
        if (TargetArgs.Target == TargetType.Target)
        {
            // 作用于单位盯住的目标（Unit.WatchTarget 按射程选出）
            option = new List<Unit>();
            if (unit.WatchedTarget != null && !unit.WatchedTarget.IsDead)
            {
                option.Add(unit.WatchedTarget);
            }
        }
        else
        {
            // Other skills pass the previous Targets, minus the dead, as the candidate list.
            option = Targets != null ? new List<Unit>(Targets) : new List<Unit>();
            option.RemoveAll(u => u.IsDead);
        }
        Targets = BattleFunc.FindTarget(battle, unit, TargetArgs, Level, option, true, firePos);
        return Targets;
    }

    /// <summary> 进入施法状态：开始冷却 </summary>
    public virtual void StartSkill(object[] args)
    {
        IsCasting = true;
        // The cooldown starts when the cast begins, so it already runs during the cast animation.
        CD = TotalCD;
        if (OnSkillStart != null)
        {
            OnSkillStart();
        }
        DoActions(ActiveSkillAction.TriggerOnStart, Targets, 0);
    }

    /// <summary> 出手：有子弹则向每个目标发射，否则立刻执行动作 </summary>
    public void StartAction()
    {
        if (unit.IsDead)
        {
            return;
        }
        // With a BulletID, fire actions wait for each hit through DispatchBulletHit, one bullet
        // for each living target; caster-targeted skills skip bullets even if a BulletID is set.
        if (ActiveSkillDefine.BulletID > 0 && TargetArgs.Target != TargetType.Caster)
        {
            // Copied so Targets can change while bullets are being created.
            var targets = new List<Unit>(Targets);
            for (int i = 0; i < targets.Count; i++)
            {
                if (targets[i].IsDead)
                {
                    continue;
                }
                battle.BulletManager.CreateBullet(unit, targets[i], this, ActiveSkillDefine.BulletID);
            }
            return;
        }
        DoActions(ActiveSkillAction.TriggerOnFire, Targets, 0);
    }

    /// <summary> 子弹命中：对命中的目标执行动作 </summary>
    public void DispatchBulletHit(Bullet bullet, List<Unit> targets, int jumpCount = 0)
    {
        DoActions(ActiveSkillAction.TriggerOnFire, targets, jumpCount);
    }

    private void DoActions(int triggerTime, List<Unit> targets, int jumpCount)
    {
        // Iterates a copy so actions may add or remove actions while they run.
        var actions = new List<ActiveSkillAction>(activeSkillActions);
        for (int i = 0; i < actions.Count; i++)
        {
            var action = actions[i];
            if (action.TriggerTime != triggerTime)
            {
                continue;
            }
            // Set before each run so the action reads the jump count of the current hit; the start
            // and end phases pass 0.
            action.BulletJumpCount = jumpCount;
            action.DoAction(targets);
        }
    }

    public void EndSkill()
    {
        // Ends only a cast in progress, so end actions and OnSkillEnd run once per cast.
        if (!IsCasting)
        {
            return;
        }
        IsCasting = false;
        DoActions(ActiveSkillAction.TriggerOnEnd, Targets, 0);
        if (OnSkillEnd != null)
        {
            OnSkillEnd();
        }
    }

    public virtual void Dispose()
    {
        // Only clears the casting flag; end actions and OnSkillEnd do not run on dispose.
        IsCasting = false;
    }
}
