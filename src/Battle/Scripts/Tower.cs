/*
 * A tower unit. The constructor sets up the tower properties. Init runs only once: it adds tags,
 * active skills, the normal attack and passive skills at tech-based levels. Then, for a real tower
 * only, it builds a state machine starting in Stand, registers the tower with the battle and
 * announces the prebuild. Until StartWork runs, Update does nothing, so skills, buffs and the
 * state machine stay frozen while the tower is being built.
 */
using System;
using System.Collections.Generic;
using table;
using UnityEngine;

/// <summary>
/// 塔：建造（或召唤）后经过建造时间开始工作，待机时用普攻和主动技能攻击范围内的目标。
/// A sample tower (the drag preview) has skills for its range display but no state machine and is not in the battle.
/// </summary>
public class Tower : Unit
{
    public TowerProperty Prop;
    /// <summary> 拖拽预览用的样板塔 </summary>
    public bool IsSample;
    /// <summary> 建造完成，开始工作 </summary>
    public bool IsStartWork;
    public Transform DamagePanel;
    public BattleRange BattleRange;
    /// <summary> 建造进度条（UI 池里的 Transform） </summary>
    public Transform BuildingBar;

    private bool inited;

    public Tower(Battle battle, TowerDefine towerDefine)
        : this(battle, towerDefine, false, 1)
    {
    }

    public Tower(Battle battle, TowerDefine towerDefine, bool isSample)
        : this(battle, towerDefine, isSample, 1)
    {
    }

    public Tower(Battle battle, TowerDefine towerDefine, bool isSample, int level)
        : base(battle)
    {
        IsSample = isSample;
        // A level below 1 is clamped to 1. The same TowerProperty goes into both this field and
        // the base Prop, so base code and tower code read one object.
        Prop = new TowerProperty(battle, this, towerDefine, level < 1 ? 1 : level);
        base.Prop = Prop;
    }

    /// <summary> 技能、标签和状态机；可以被调用多次，只生效一次 </summary>
    public void Init()
    {
        if (inited)
        {
            return;
        }
        inited = true;

        var define = Prop.TowerDefine;
        Tags.AddTags(define.Tag);

        foreach (var skillID in define.ActiveSkill)
        {
            var skill = AddActiveSkill(skillID, GetSkillLevel(skillID));
            // Locked active skills are still added but flagged; locked passive skills below are
            // skipped entirely.
            if (battle.BattleTech.IsLockedSkill(skillID))
            {
                skill.Islocked = true;
            }
        }
        // 0 means no normal attack; it takes the tower's own level, not GetSkillLevel.
        if (define.NormalAttack != 0)
        {
            AddNormalAttack(define.NormalAttack, Prop.Level);
        }
        foreach (var skillID in define.PassiveSkill)
        {
            if (battle.BattleTech.IsLockedSkill(skillID))
            {
                continue;
            }
            AddPassiveSkill(skillID, GetSkillLevel(skillID));
        }

        // Sample towers stop here with Fsm null and are not added to battle.Towers, yet they keep
        // their skills for range display.
        if (IsSample)
        {
            return;
        }

        // Only two transitions are configured: finishing a skill or a stun returns to Stand.
        var triggers = new StateMachine.Trigger[]
        {
            new StateMachine.Trigger { name = "SkillComplete", from = TowerState.Skill, to = TowerState.Stand },
            new StateMachine.Trigger { name = "StunComplete", from = TowerState.Stun, to = TowerState.Stand },
        };
        Fsm = StateMachine.CreateWithInitState(typeof(TowerState), TowerState.Stand, this);
        Fsm.Configure(triggers);

        // The Contains check keeps the tower from being listed twice.
        if (!battle.Towers.Contains(this))
        {
            battle.Towers.Add(this);
        }
        battle.BattleEvent.DispatchTowerPrebuild(this);
    }

    private int GetSkillLevel(int skillID)
    {
        // The level is the higher of the tech level and the tower level, at least 1. For example,
        // tech 2 with tower 3 gives 3, and tech 0 with tower 0 gives 1.
        int level = battle.BattleTech.GetTowerSkillLevel(skillID);
        if (Prop.Level > level)
        {
            level = Prop.Level;
        }
        return level < 1 ? 1 : level;
    }

    /// <summary> 建造完成（BattleTimer 在建造时间后调用） </summary>
    public void StartWork()
    {
        // Takes effect once; a tower that is already dead never starts work.
        if (IsDead || IsStartWork)
        {
            return;
        }
        IsStartWork = true;
        if (View != null)
        {
            View.SetToNormalMat();
        }
        battle.BattleEvent.DispatchTowerSpawn(this);
    }

    public override void Update()
    {
        if (!IsStartWork)
        {
            return;
        }
        base.Update();
    }

    public void SetRangeVisible(bool visible)
    {
        if (BattleRange == null)
        {
            return;
        }
        BattleRange.gameObject.SetActive(visible);
    }
}
