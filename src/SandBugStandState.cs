/// <summary>
/// Runs a fixed skill sequence, one step per update while this state is current. It casts the first
/// skill unconditionally. It repeats the second skill while that skill is valid and has not caught
/// the hero. It waits until the third skill is valid and casts it. The fourth step resets the
/// sequence, then either despawns the bug if the second skill's first target was the hero, or
/// returns to the run state.
/// </summary>
public class SandBugStandState : IState
{
    Battle battle;
    int step;
    bool eatHero;
    public override void OnInit(params object[] args)
    {
        base.OnInit(args);
        unit = args[0] as Unit;
        battle = unit.battle;
    }

    public override void OnEnter(params object[] args)
    {
        base.OnEnter();
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        if (step == 0)
        {
            var skill = unit.GetActiveSkillByID(303520);
            // ChangeState leaves this state, but step keeps its value, so the sequence resumes
            // where it stopped the next time this state updates.
            fsm.ChangeState(MonsterState.Skill, skill);
            step++;
        }
        else if (step == 1)
        {
            var skill = unit.GetActiveSkillByID(303530);
            if (skill.IsValid() && !eatHero)
            {
                fsm.ChangeState(MonsterState.Skill, skill);
                // This is read right after ChangeState, which has already run the skill state's
                // OnEnter and thus StartSkill.
                eatHero = skill.Targets.Count > 0 && skill.Targets[0] is Hero;
            }
            else
            {
                // An invalid skill or a caught hero ends the repeat loop.
                step++;
            }
        }
        else if (step == 2)
        {
            var skill = unit.GetActiveSkillByID(303540);
            if (skill.IsValid())
            {
                fsm.ChangeState(MonsterState.Skill, skill);
                step++;
            }
        }
        else if (step == 3)
        {
            step = 0;
            if (eatHero)
            {
                battle.Actions.DespawnMonster(unit as Monster, false);
                unit.IsDead = true;
            }
            else
            {
                fsm.ChangeState(SandBugState.SandBugRun);
            }
            
        }
    }
}
