/*
 * A monster unit: the constructor builds its property object, and Init then adds active skills, a
 * state machine, passive skills and tags from the MonsterDefine. ChangeHP is the HP entry point;
 * it clamps HP and reports death. The Dispatch methods raise the attack, corner and speed events
 * for subscribers.
 */
using System;
using table;

public class Monster : Unit
{
    public MonsterProperty Prop;
    public BloodBar BloodBar;
    public Monster(Battle battle, MonsterDefine monsterDefine, string model, Fix64 hpGrowUp, Fix64 goldGrowUp)
        : base(battle)
    {
        // The same MonsterProperty is stored in both the typed Prop and base.Prop, so Unit code
        // and Monster code share one object.
        Prop = new MonsterProperty(battle, this, 1, monsterDefine, model, hpGrowUp, goldGrowUp);
        base.Prop = Prop;
    }

    public event Action<Unit> OnAttacked;

    public event Action OnAcrossCorner;

    public event Action OnSpeedChanged;

    public void Init()
    {
        if (Prop.MonsterDefine.ActiveSkill.Count > 0)
        {
            foreach (var skillID in Prop.MonsterDefine.ActiveSkill)
            {
                AddActiveSkill(skillID, 1);
            }
        }

        // Define id 50 gets the SandBugState machine, which starts in SandBugRun and goes to
        // SandBugStand after a skill or stun; every other monster goes back to MonsterRun.
        if (Prop.MonsterDefine.id == 50)
        {
            var trigger = new StateMachine.Trigger[2]{
                new StateMachine.Trigger
                {
                    name = "SkillComplete",
                    from = MonsterState.Skill,
                    to = SandBugState.SandBugStand
                },
                new StateMachine.Trigger
                {
                    name = "StunComplete",
                    from = MonsterState.Stun,
                    to = SandBugState.SandBugStand
                }
            };
            Fsm = StateMachine.CreateWithInitState(typeof(SandBugState), SandBugState.SandBugRun, this);
            Fsm.Configure(trigger);
        }
        else
        {
            var trigger = new StateMachine.Trigger[2]{
                new StateMachine.Trigger
                {
                    name = "SkillComplete",
                    from = MonsterState.Skill,
                    to = MonsterState.MonsterRun
                },
                new StateMachine.Trigger
                {
                    name = "StunComplete",
                    from = MonsterState.Stun,
                    to = MonsterState.MonsterRun
                }
            };
            Fsm = StateMachine.CreateWithInitState(typeof(MonsterState), MonsterState.MonsterRun, this);
            Fsm.Configure(trigger);
        }


        if (Prop.MonsterDefine.PassiveSkill.Count > 0)
        {
            foreach (var skillID in Prop.MonsterDefine.PassiveSkill)
            {
                AddPassiveSkill(skillID, 1);
            }
        }

        Tags.AddTags(Prop.MonsterDefine.Tag);
    }

    public override void Update()
    {
        base.Update();
    }

    //增加生命
    public bool ChangeHP(Fix64 hp)
    {
        // 腐坏tag 不中毒
        if (Tags.HasTag(17) && hp < Fix64.Zero)
            return false;

        Fix64 temp = Prop.HP;

        Prop.HP += hp;
        // Clamped to 0..MaxHP: at 30 of 100 HP, -50 gives 0 and +80 gives 100.
        Prop.HP = BattleFunc.Clamp(Prop.HP, Fix64.Zero, Prop.MaxHP);

        // Returns true only when HP is 0 after the change, and in that case skips the log and
        // blood-bar update. A monster already at 0 returns true again unless the tag-17 check
        // returns false first.
        if (Prop.HP == Fix64.Zero)
        {
            IsDead = true;
            return true;
        }

        battle.BattleLog.LogFile("change HP");

        // The bar is redrawn only when HP actually changed.
        if (BloodBar != null && temp != Prop.HP)
        {
            BloodBar.UpdateBlood((float)Prop.HP, (int)Prop.MaxHP);
        }
        return false;
    }

    public void DispatchAttacked(Unit source)
    {
        // Each Dispatch method raises its event only when there are subscribers.
        if (OnAttacked != null)
        {
            OnAttacked(source);
        }
    }

    public void DispatchAcrossCorner()
    {
        if (OnAcrossCorner != null)
        {
            OnAcrossCorner();
        }
    }

    public void DispatchSpeedChanged()
    {
        if (OnSpeedChanged != null)
        {
            OnSpeedChanged();
        }
    }
}
