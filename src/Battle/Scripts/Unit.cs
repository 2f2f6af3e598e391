/*
 * Base for every battle unit. It owns the tags, buffs, skills and state machine and runs them in a
 * fixed order on each Update: active skills, passive skills, buffs, then the state machine unless
 * the unit is dead, paused or has none. Active skills are kept sorted by priority. Passive skills
 * receive normal-attack hits through DispatchNormalAttackLand. WatchTarget keeps one enemy in
 * range of the normal attack, preferring the unit furthest along the path. Dispose tears
 * everything down once.
 */
using System;
using System.Collections.Generic;
using table;

/// <summary>
/// 战斗单位基类：英雄、怪物、塔和技能召唤的假单位都从它派生。
/// Holds the battle, the properties (Prop), the view, the state machine, tags, buffs and skills;
/// Battle.UpdateUnit calls Update() once per logic frame.
/// </summary>
public class Unit
{
    public Battle battle;
    /// <summary> 属性（Hero/Monster/Tower 各自声明一个同名的具体类型字段并同时赋给这里） </summary>
    public UnitProperty Prop;
    public UnitView View;
    public StateMachine Fsm;
    public TagMrg Tags;
    public BuffManager BuffManager;
    public bool IsDead;
    /// <summary> 暂停（被传送时）：状态机不更新 </summary>
    public bool IsPause;

    /// <summary> 主动技能（含普通攻击），按优先级从高到低 </summary>
    public List<ActiveSkill> ActiveSkills = new List<ActiveSkill>();
    public List<PassiveSkill> PassiveSkills = new List<PassiveSkill>();
    public NormalAttack NormalAttack;

    /// <summary> 普攻速度改变（StandState 据此重新播放待机动画） </summary>
    public event Action OnNormalAttackCDChanged;
    /// <summary> 死亡/被移除 </summary>
    public event Action<Unit> OnDead;

    private bool disposed;

    public Unit(Battle battle)
    {
        this.battle = battle;
        Tags = new TagMrg(this);
        BuffManager = new BuffManager();
        BuffManager.Init(battle, this);
    }

    public virtual void Update()
    {
        if (IsDead)
        {
            return;
        }
        for (int i = 0; i < ActiveSkills.Count; i++)
        {
            ActiveSkills[i].Update();
        }
        for (int i = 0; i < PassiveSkills.Count; i++)
        {
            PassiveSkills[i].Update();
        }
        BuffManager.Update();
        // Checked again because IsDead can be set while skills and buffs run. Fsm is null on units
        // without a state machine, such as sample towers.
        if (IsDead || IsPause || Fsm == null)
        {
            return;
        }
        Fsm.Update();
    }

    #region skills

    public ActiveSkill AddActiveSkill(int skillID, int level)
    {
        var skill = new ActiveSkill(this, skillID, level);
        InsertActiveSkill(skill);
        skill.Init();
        return skill;
    }

    public NormalAttack AddNormalAttack(int skillID, int level)
    {
        // The old normal attack is taken out of the list before the new one is inserted, so the
        // list holds at most one; the old object is not disposed here.
        if (NormalAttack != null)
        {
            ActiveSkills.Remove(NormalAttack);
        }
        NormalAttack = new NormalAttack(this, skillID, level);
        InsertActiveSkill(NormalAttack);
        NormalAttack.Init();
        return NormalAttack;
    }

    /// <summary> 按优先级插入（同优先级保持加入顺序，普通攻击排在同优先级技能之后） </summary>
    private void InsertActiveSkill(ActiveSkill skill)
    {
        // Inserts before the first skill of lower priority, or before a normal attack of equal
        // priority when the new skill is not one; otherwise it appends. Example: with [A 5, B 3, N
        // 3 normal], adding C 3 stops at N, giving [A, B, C, N].
        int priority = skill.ActiveSkillDefine.Priority;
        int index = ActiveSkills.Count;
        for (int i = 0; i < ActiveSkills.Count; i++)
        {
            var other = ActiveSkills[i];
            if (other.ActiveSkillDefine.Priority < priority
                || (other.ActiveSkillDefine.Priority == priority && other is NormalAttack && !(skill is NormalAttack)))
            {
                index = i;
                break;
            }
        }
        ActiveSkills.Insert(index, skill);
    }

    public ActiveSkill GetActiveSkillByID(int skillID)
    {
        for (int i = 0; i < ActiveSkills.Count; i++)
        {
            if (ActiveSkills[i].ActiveSkillDefine.id == skillID)
            {
                return ActiveSkills[i];
            }
        }
        return null;
    }

    public PassiveSkill AddPassiveSkill(int skillID, int level)
    {
        var skill = new PassiveSkill(this, skillID, level);
        PassiveSkills.Add(skill);
        skill.Init();
        return skill;
    }

    public void RemovePassiveSkill(int skillID)
    {
        // Only the first passive skill with that id is destroyed and removed.
        for (int i = 0; i < PassiveSkills.Count; i++)
        {
            var skill = PassiveSkills[i];
            if (skill.passiveSkillDefine.id == skillID)
            {
                skill.Destroy();
                PassiveSkills.RemoveAt(i);
                return;
            }
        }
    }

    /// <summary> 普攻之后：普攻的随机触发加成回到 100% </summary>
    public void ResetSkillRandomRate()
    {
        if (NormalAttack != null)
        {
            NormalAttack.SkillRandomRate = 100;
        }
    }

    public void DispathNormalAttackCDChanged()
    {
        if (OnNormalAttackCDChanged != null)
        {
            OnNormalAttackCDChanged();
        }
    }

    /// <summary> 普攻命中：通知被动技能 </summary>
    public void DispatchNormalAttackLand(Unit target, Fix64 damage)
    {
        for (int i = 0; i < PassiveSkills.Count; i++)
        {
            PassiveSkills[i].OnNormalAttackLand(target, damage);
        }
    }

    #endregion

    /// <summary>
    /// 是否符合目标条件的标签：TagsList（同组内为 或）、ExceptTagsList（23 = 施法者自己）
    /// </summary>
    public bool IsMatchTags(TargetArgs targetArgs)
    {
        return IsMatchTags(targetArgs, null);
    }

    public bool IsMatchTags(TargetArgs targetArgs, Unit source)
    {
        if (targetArgs == null)
        {
            return true;
        }
        // A null TagsList passes, and ExceptTagsList applies only when non-empty. source is handed
        // to HasExceptTags so exclusions can depend on the caster.
        if (targetArgs.TagsList != null && !Tags.IsTeam(targetArgs.TagsList))
        {
            return false;
        }
        if (targetArgs.ExceptTagsList != null && targetArgs.ExceptTagsList.Count > 0
            && Tags.HasExceptTags(targetArgs.ExceptTagsList, source))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 盯住的目标：普攻（没有普攻则第一个主动技能）范围内、符合其标签条件、最接近终点的敌方单位。
    /// Skills whose TargetArgs.Target is Target act on it (BattleFunc.FindTarget filters the given option targets).
    /// </summary>
    public Unit WatchedTarget;

    /// <summary> 更新盯住的目标，并转向它 </summary>
    public void WatchTarget()
    {
        // Range and tags come from the normal attack, or else from the first and highest-priority
        // active skill; with no skills there is no target.
        var skill = NormalAttack != null ? (ActiveSkill)NormalAttack : (ActiveSkills.Count > 0 ? ActiveSkills[0] : null);
        if (skill == null)
        {
            WatchedTarget = null;
            return;
        }
        // A kept target is dropped only when it dies or fails range or tags, so a better unit
        // appearing does not take over while the old one stays valid.
        if (WatchedTarget != null && (WatchedTarget.IsDead || !CanWatch(WatchedTarget, skill)))
        {
            WatchedTarget = null;
        }
        if (WatchedTarget == null)
        {
            WatchedTarget = FindWatchTarget(skill);
        }
        if (WatchedTarget != null && View != null && WatchedTarget != this)
        {
            View.FaceToUnit(WatchedTarget);
        }
    }

    private bool CanWatch(Unit target, ActiveSkill skill)
    {
        if (!target.IsMatchTags(skill.TargetArgs, this))
        {
            return false;
        }
        // RangeBuff is a percent; for example, 50 scales the skill's range by 1.5.
        Fix64 rangeBuff = Prop.RangeBuff / 100 + 1;
        return BattleFunc.IsInRange(battle.Map, Prop.Pos.ToFixVector2(), target, skill.TargetArgs, skill.Level, rangeBuff);
    }

    private Unit FindWatchTarget(ActiveSkill skill)
    {
        var candidates = new List<Unit>();
        // Monsters look at towers and the hero; every other unit looks at monsters.
        if (this is Monster)
        {
            candidates.AddRange(battle.Towers);
            if (battle.Hero != null)
            {
                candidates.Add(battle.Hero);
            }
        }
        else
        {
            candidates.AddRange(battle.Monsters);
        }
        Unit best = null;
        int bestIndex = int.MinValue;
        for (int i = 0; i < candidates.Count; i++)
        {
            var u = candidates[i];
            if (u == this || u.IsDead || !CanWatch(u, skill))
            {
                continue;
            }
            // 最接近终点（路径序号最大）的优先，同样时先出生的优先
            int index = battle.Map.InPathIndex(u);
            // The highest path index wins, and a tie goes to the lower Prop.ID. The best == null
            // test lets the first valid unit win even with index int.MinValue.
            if (best == null || index > bestIndex || (index == bestIndex && u.Prop.ID < best.Prop.ID))
            {
                best = u;
                bestIndex = index;
            }
        }
        return best;
    }

    /// <summary> 当前移动速度（格子/秒） </summary>
    public virtual Fix64 GetMoveSpeed()
    {
        return Prop.MoveSpd;
    }

    /// <summary>
    /// 向目标点移动一帧；到达时位置落在目标点上并返回 true
    /// </summary>
    public bool MoveToTarget(FixVector2 targetPos)
    {
        if (IsPause)
        {
            return false;
        }
        var curPos = Prop.Pos.ToFixVector2();
        var vector = targetPos - curPos;
        var dist1 = FixVector2.SqrMagnitude(vector);
        // The step length is move speed times frame length. Squared lengths are compared, so no
        // square root is taken. Pos.y, the height, is kept, while the 2D x and y map to world x
        // and z.
        var step = vector.GetNormalized() * (GetMoveSpeed() * BattleDefine.FrameLen);
        var dist2 = FixVector2.SqrMagnitude(step);
        // If one step would reach or pass the target, the unit lands exactly on it and does not
        // turn to face it.
        if (dist2 >= dist1)
        {
            Prop.Pos = new FixVector3(targetPos.x, Prop.Pos.y, targetPos.y);
            return true;
        }
        curPos += step;
        Prop.Pos = new FixVector3(curPos.x, Prop.Pos.y, curPos.y);
        if (View != null)
        {
            View.FaceToPos(targetPos);
        }
        return false;
    }

    public void DispatchDead()
    {
        if (OnDead != null)
        {
            OnDead(this);
        }
    }

    /// <summary> 离开战场：退出当前状态，撤掉被动技能 </summary>
    public virtual void Dispose()
    {
        if (disposed)
        {
            return;
        }
        // disposed makes repeat calls no-ops. IsDead is set first, so Update returns early from
        // then on.
        disposed = true;
        IsDead = true;
        // Passives are destroyed from the end, but neither skill list is cleared.
        for (int i = PassiveSkills.Count - 1; i >= 0; i--)
        {
            PassiveSkills[i].Destroy();
        }
        for (int i = 0; i < ActiveSkills.Count; i++)
        {
            ActiveSkills[i].Dispose();
        }
        // The state machine is disposed only when it exists and has a current state.
        if (Fsm != null && Fsm.CurrentClassState != null)
        {
            Fsm.Dispose();
        }
    }
}
