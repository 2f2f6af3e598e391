/*
 * A monster run state for the sand bug, which casts a skill at a path grid after travelling far
 * enough. It checks the skill before moving on each update. prevPathIdx keeps the path index of
 * its last cast. A pooled particle effect is attached to the unit while the state is active.
 */
using PathologicalGames;
using UnityEngine;

public class SandBugRunState : MonsterRunState
{
    int prevPathIdx;
    Transform runEffect;

    public int PrevPathIdx
    {
        get { return prevPathIdx; }
    }

    public override void OnEnter(params object[] args)
    {
        base.OnEnter(args);
        prevPathIdx = battle.Map.InPathIndex(unit);

         // The effect is spawned on each entry and returned to the same pool on exit.
         runEffect= BattleFunc.SpawnParticleEffect(PoolManager.Pools["Effect"], "shawu1", unit.View.transform);
        runEffect.localPosition = Vector3.zero;

    }

    public override void OnExit()
    {
        base.OnExit();
        BattleFunc.DespawnParticleEffect(PoolManager.Pools["Effect"], runEffect);
    }

    /// <summary>
    /// Base OnUpdate is replaced so that the skill check runs before movement.
    /// </summary>
    public override void OnUpdate()
    {
        UpdateSkill();
        UpdateMove();
    }

    protected override void UpdateSkill()
    {
        int idx = battle.Map.InPathIndex(unit);
        // The bug casts only after moving at least the configured minimum path distance since its
        // last cast, unless it is within one index of the valid end. For example, with a minimum
        // of 4 and the last cast at 10, index 13 returns and index 14 continues.
        if (idx - prevPathIdx < ResManager.Config.GetCommon().SandBugMoveMinDist && idx < battle.Map.ValidEndIndex - 1)
        {
            return;
        }

        var curGrid = battle.Map.Path[idx];
        // The bug waits until it is within one frame's movement of the grid centre, so the snap
        // below moves it by at most one step.
        if (FixVector2.Distance(BattleFunc.ToFixVector2(unit.Prop.Pos), new FixVector2(curGrid.x, curGrid.y)) > (unit as Monster).Prop.MoveSpd * BattleDefine.FrameLen)
        {
            return;
        }

        var skill = unit.GetActiveSkillByID(303510);
        if (skill.IsValid())
        {
            unit.Prop.Pos = new FixVector3(curGrid.x, unit.Prop.Pos.y, curGrid.y);
            fsm.ChangeState(MonsterState.Skill, skill);
            // prevPathIdx is updated only when the cast really starts.
            prevPathIdx = idx;
        }
    }



}
