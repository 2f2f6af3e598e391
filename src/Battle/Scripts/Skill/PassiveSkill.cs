/*
 * A unit's passive skill. It builds its actions from config and creates them once the skill has
 * started, unless the owner is a sample tower. Destroy tears them down. An action added after Init
 * is created at once while the skill is live. An id looked up with GetAction but not in the list
 * is built on demand and cached apart, and it is not created here. Landed normal attacks are
 * forwarded to each listed action while the skill is alive.
 */
using System;
using System.Collections.Generic;
using table;

/// <summary>
/// 单位的被动技能：一组被动动作，随单位存在而生效（样板塔上的不生效）。
/// </summary>
public class PassiveSkill
{
    public Unit unit;
    public Battle battle;
    public PassiveSkillDefine passiveSkillDefine;
    public int Level;
    public List<PassiveSkillAction> PassiveSkillActions = new List<PassiveSkillAction>();
    public bool IsDead;

    private bool started;
    private Dictionary<int, PassiveSkillAction> otherActions = new Dictionary<int, PassiveSkillAction>();

    public PassiveSkill(Unit unit, int skillID, int level)
    {
        this.unit = unit;
        battle = unit.battle;
        Level = level;
        passiveSkillDefine = ResManager.Config.GetPassiveSkillByid(skillID);
        // A missing config is logged and replaced by a define carrying only the id, so
        // passiveSkillDefine is never null after construction.
        if (passiveSkillDefine == null)
        {
            // 配置里没有的被动：没有动作
            global::BattleLog.LogError("passive skill not in config: " + skillID);
            passiveSkillDefine = new PassiveSkillDefine { id = skillID };
        }
    }

    private bool IsSample
    {
        get { return unit is Tower && (unit as Tower).IsSample; }
    }

    public void Init()
    {
        foreach (var actionID in passiveSkillDefine.ActionList)
        {
            AddSkillAction(actionID, Level);
        }
        // started becomes true only after this dispatch, so an action added by an event handler is
        // not created by AddSkillAction. The loop below creates it, because the copy is taken
        // afterwards.
        battle.BattleEvent.DispatchPassiveSkillInit(this);
        started = true;
        if (IsSample)
        {
            return;
        }
        // Iterating a copy keeps the loop valid if the list changes while actions are created.
        var actions = new List<PassiveSkillAction>(PassiveSkillActions);
        foreach (var action in actions)
        {
            action.Create();
        }
    }

    /// <summary> 按 SkillAction 的名字建立同名的被动动作子类，没有则用 PassiveSkillAction </summary>
    private PassiveSkillAction CreateAction(int actionID, int level)
    {
        var define = ResManager.Config.GetPassiveSkillActionByid(actionID);
        PassiveSkillAction action = null;
        // The class is looked up by the SkillAction enum name with no namespace or assembly, which
        // Type.GetType resolves only in the calling assembly and mscorlib. With no concrete
        // PassiveSkillAction subclass of that name, the plain base class is used.
        var type = Type.GetType(define.SkillAction.ToString());
        if (type != null && typeof(PassiveSkillAction).IsAssignableFrom(type) && !type.IsAbstract)
        {
            action = Activator.CreateInstance(type) as PassiveSkillAction;
        }
        if (action == null)
        {
            action = new PassiveSkillAction();
        }
        action.Init(this, define, level);
        battle.BattleEvent.DispatchSkillActonInited(action);
        return action;
    }

    public void AddSkillAction(int actionID, int level)
    {
        if (ResManager.Config.GetPassiveSkillActionByid(actionID) == null)
        {
            global::BattleLog.LogError("passive skill action not in config: " + actionID);
            return;
        }
        var action = CreateAction(actionID, level);
        PassiveSkillActions.Add(action);
        // Before Init finishes, Init's own loop creates the action. After Destroy, or on a sample
        // tower, it stays uncreated.
        if (started && !IsDead && !IsSample)
        {
            action.Create();
        }
    }

    public void RemoveSkillAction(int actionID)
    {
        // Walks backward so RemoveAt skips nothing; every action with the id is destroyed and
        // removed, not just the first.
        for (int i = PassiveSkillActions.Count - 1; i >= 0; i--)
        {
            if (PassiveSkillActions[i].ActionDefine.id == actionID)
            {
                PassiveSkillActions[i].Destroy();
                PassiveSkillActions.RemoveAt(i);
            }
        }
    }

    /// <summary> 技能里的动作；不在列表里的（“延时”动作引用的）按需建立，不挂触发 </summary>
    public PassiveSkillAction GetAction(int actionID)
    {
        foreach (var action in PassiveSkillActions)
        {
            if (action.ActionDefine.id == actionID)
            {
                return action;
            }
        }
        // Ids outside the list are built once at the skill's level and cached in otherActions.
        // They get no Create call, and Destroy does not reach them.
        PassiveSkillAction other;
        if (!otherActions.TryGetValue(actionID, out other))
        {
            other = CreateAction(actionID, Level);
            otherActions.Add(actionID, other);
        }
        return other;
    }

    public void Update()
    {
    }

    public void OnNormalAttackLand(Unit target, Fix64 damage)
    {
        if (IsDead)
        {
            return;
        }
        for (int i = 0; i < PassiveSkillActions.Count; i++)
        {
            PassiveSkillActions[i].OnNormalAttackLand(target, damage);
        }
    }

    public void Destroy()
    {
        // A second call does nothing. IsDead also stops later attack forwarding and creation in
        // AddSkillAction; the destroyed actions stay in the list.
        if (IsDead)
        {
            return;
        }
        IsDead = true;
        foreach (var action in PassiveSkillActions)
        {
            action.Destroy();
        }
    }
}
