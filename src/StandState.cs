/*
 * Idle state for a unit. Each update it lets the unit watch for a target and switches to the skill
 * state for the first valid skill. Heroes consider only their normal attack; other units consider
 * all their active skills. The idle animation starts two frames after entry and replays whenever
 * the normal-attack cooldown changes, at a speed raised by the attack speed buff. PlayAnim ignores
 * calls made after another state has become current.
 */
using System.Collections.Generic;

public class StandState : IState
{

    List<ActiveSkill> activeSkills;
     Battle battle;
     public override void OnInit(params object[] args)
     {
         base.OnInit(args);       
         unit = args[0] as Unit;
         
         battle = unit.battle;
     }

    public override void OnEnter(params object[] args)
    {
        base.OnEnter();
        // This delayed call may fire after the state is left; the check in PlayAnim covers that
        // case.
        battle.BattleTimer.TimeOut(BattleDefine.FrameLen * 2, PlayAnim);
        battle.BattleLog.LogFileUnit(unit, "enter idle");

        if (unit is Hero)
        {
            // A fresh list is built on each entry, so a normal attack added or removed later is
            // picked up on re-entry.
            activeSkills = new List<ActiveSkill>();
            if (unit.NormalAttack != null)
            {
                activeSkills.Add(unit.NormalAttack);
            }
        }
        else
        {
            activeSkills = unit.ActiveSkills;
        }


        // Subscribed on enter and removed on exit, so cooldown changes replay the animation only
        // while idle.
        unit.OnNormalAttackCDChanged += PlayAnim;
    }

    public override void OnExit()
    {
        base.OnExit();
        unit.OnNormalAttackCDChanged -= PlayAnim;
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        unit.WatchTarget();
        for (int i = 0; i < activeSkills.Count; i++)
        {
            var skill = activeSkills[i];
            if (skill.IsValid())
            {
                fsm.ChangeState(TowerState.Skill, skill);
                // Stops at the first valid skill, so list order sets priority.
                break;
            }
        }
    
    }

    void PlayAnim()
    {
        if (unit.Fsm != null && unit.Fsm.CurrentClassState != this)
        {
            return;
        }
        // Support towers loop the attack animation even when idle. A buff of 50 plays it at speed
        // 1.5.
        if (unit is Tower && (unit as Tower).Prop.TowerDefine.TowerStyle==table.TowerStyle.support)
        {
            unit.View.PlayState(table.AnimState.attack, (float)(1 + unit.Prop.NormalAttackCDRateBuff / 100));
        }
        else
        {
            unit.View.PlayState(table.AnimState.stand, (float)(1 + unit.Prop.NormalAttackCDRateBuff / 100));
        }
    }
}
