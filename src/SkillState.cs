/*
 * Plays one active skill for a unit and times it by the frame time gathered so far. On entry it
 * rolls for a combo, starts the skill, scales the timings by the normal-attack speed buff, and
 * faces the first target. Each update advances time and calls StartAction once, or twice for a
 * combo, before firing SkillComplete. If the first target dies before the first action, the skill
 * is cut short and its cooldown cleared, except for a hero's non-normal skills. EndSkill runs on
 * exit.
 */
using System;

public class SkillState : IState
{
    /// <summary>
    /// Makes the combo replay of the animation happen at most once per cast.
    /// </summary>
    bool replayAnim;
    Fix64 time;

    ActiveSkill activeSkill;
    Battle battle;
    bool isCombo;
    table.ActiveSkillDefine activeSkillDefine;
    Fix64 animAttackTime;
    Fix64 skillTime;

    public ActiveSkill ActiveSkill
    {
        get { return activeSkill; }
    }

    public override void OnInit(params object[] args)
    {
        base.OnInit(args);
        unit = args[0] as Unit;
        battle = unit.battle;
    }

    public override void OnEnter(params object[] args)
    {
        base.OnEnter();
        activeSkill = args[0] as ActiveSkill;
        activeSkillDefine = activeSkill.ActiveSkillDefine;
        if (activeSkill is NormalAttack)
        {
            // Normal attacks and other skills roll against separate unit combo rates.
            isCombo = battle.Random.IsHit(unit.Prop.ComboNormalAttackRate);
        }
        else
        {
            isCombo = battle.Random.IsHit(unit.Prop.ComboSkillRate);
        }

        activeSkill.StartSkill(args);

        animAttackTime = activeSkillDefine.AnimAttackTime;
        skillTime = activeSkillDefine.SkillTime;
        Fix64 speedRate = Fix64.One;
        if (activeSkill is NormalAttack && unit.Prop.NormalAttackCDRateBuff != Fix64.Zero)
        {
            // The buff is a percentage: a buff of 50 gives speedRate 1.5, so an attack time of 0.6
            // becomes 0.4.
            speedRate = 1 + unit.Prop.NormalAttackCDRateBuff / 100;
            animAttackTime = animAttackTime / speedRate;
            skillTime = skillTime / speedRate;
        }

        replayAnim = false;
        // A combo plays at double speed, so two actions fit into the normal skill time.
        unit.View.PlayState(activeSkillDefine.Anim, isCombo ? 2f * (float)speedRate : 1f * (float)speedRate);
        if (activeSkill.Targets != null && activeSkill.Targets.Count >0 && activeSkill.Targets[0] != unit && activeSkill.ActiveSkillDefine.FaceToTarget)
        {
            unit.View.FaceToUnit(activeSkill.Targets[0]);
        }


        // time and step are reset on every entry because the machine reuses one instance of this
        // state.
        time = 0;
        step = 0;
        battle.BattleLog.LogFileUnit(unit, "enter skill");

        if (activeSkill is NormalAttack)
        {
            unit.ResetSkillRandomRate();
        }
        else
        {
            activeSkill.SkillRandomRate = 100;
        }
    }

    int step = 0;
    public override void OnUpdate()
    {
        base.OnUpdate();

        time += BattleDefine.FrameLen;
        if (!isCombo)
        {
            // Without a combo there is one action at animAttackTime and completion at skillTime.
            if (step == 0 && time >= animAttackTime)
            {
                step = 1;
                activeSkill.StartAction();
            }
            if (step == 1 && time>=skillTime)
            {
                fsm.Fire("SkillComplete");
                // Moving step past completion makes SkillComplete fire only once, even if the
                // trigger does not leave this state.
                step = 2;
            }
        }
        else
        {
            // A combo splits the cast into halves, one step per frame. For example, attack time
            // 0.4 and skill time 1.0 give actions at 0.2 and 0.7, the second animation at 0.5, and
            // completion at 1.0.
            if (step == 0 && time >= animAttackTime/2)
            {
                activeSkill.StartAction();
                step = 1;
            }
            else if (step == 1 && time >= skillTime/2)
            {
                unit.View.PlayState(activeSkillDefine.Anim, 2);
                step = 2;
            }
            else if (step == 2 && time >= animAttackTime / 2 + skillTime / 2)
            {
                activeSkill.StartAction();
                step = 3;
            }
            else if (step == 3 && time >= skillTime)
            {
                fsm.Fire("SkillComplete");
                step = 4;
            }

            // If the first animation ends early, it is replayed once at double speed.
            if (!replayAnim && !unit.View.IsPlaying())
            {
                unit.View.PlayState(activeSkillDefine.Anim, 2);
                replayAnim = true;
            }
        }

    
        SkipSkill();
    }

    /// <summary>
    /// Cancels only before the first action and only when the first target is already dead; heroes
    /// keep non-normal skills running. On cancel the cooldown is zeroed and step is set to 4, so no
    /// timed step fires afterwards.
    /// </summary>
    void SkipSkill()
    {
        if (unit == null || activeSkill == null || step > 0 || activeSkill.Targets == null || activeSkill.Targets.Count == 0)
        {
            return;
        }

        if (!activeSkill.Targets[0].IsDead)
        {
            return;
        }

        if (unit is Hero && !(activeSkill is NormalAttack))
        {
            return;
        }

        fsm.Fire("SkillComplete");
        activeSkill.CD = 0;
        step = 4;
    }

    public override void OnExit()
    {
        base.OnExit();
        activeSkill.EndSkill();
    }
}
