/*
 * Drives a monster along a route chosen by its definition's Way value and its own route index.
 * Each update moves toward targetPos. Getting close to the hero, or passing the hero's path index,
 * counts as a hit that damages the hero and despawns the monster. Reaching targetPos picks the
 * next target. Way 3 monsters aim at random points near path grids, capped at the next corner,
 * instead of at the corners themselves. Subclasses reuse UpdateMove and override UpdateSkill.
 * Speed-change events are handled only between OnEnter and OnExit, so the run animation follows
 * move speed only while this state is current.
 */
using System;
using System.Collections.Generic;

public class MonsterRunState : IState
{
    UnitView View;
    protected Battle battle;
    MonsterProperty Prop;
    bool IsGoingBack;
    FixVector2 targetPos;
    /// <summary>
    /// wayPoint holds the corner points used as targets; allWayPoint is indexed by map path index
    /// to give a position on the path.
    /// </summary>
    List<FixVector2> wayPoint;
    List<FixVector2> allWayPoint;
    Way way;
    public override void OnInit(params object[] args)
    {
        base.OnInit(args);
        unit = args[0] as Unit;
        battle = unit.battle;
        View = unit.View;        
       Prop = (unit as Monster).Prop;

        way = battle.Map.Way;
        // Way 0 and Way 3 share the single first route; Way 1 and Way 2 pick one of several routes
        // by Prop.Way. Any other value assigns no route.
        if (Prop.MonsterDefine.Way == 0 || Prop.MonsterDefine.Way == 3)
        {
            wayPoint = way.Way1;
            allWayPoint = way.AllWay1;
        }
        else if (Prop.MonsterDefine.Way == 1)
        {
            wayPoint = way.Way2[Prop.Way];
            allWayPoint = way.AllWay2[Prop.Way];
        }
        else if (Prop.MonsterDefine.Way == 2)
        {
            wayPoint = way.Way3[Prop.Way];
            allWayPoint = way.AllWay3[Prop.Way];
        }


        // Only Way 3 monsters may keep their spawn position. Every other route clears UseSpawnPos,
        // so the monster is snapped onto the path below.
        if (Prop.MonsterDefine.Way != 3)
        {
            Prop.UseSpawnPos = false;
        }

        if (!Prop.UseSpawnPos)
        {
            // The position is rebuilt from the path index the monster currently occupies, keeping
            // its height.
            int idx = battle.Map.InPathIndex(unit);
            if (Prop.MonsterDefine.Way == 3)
            {
               var targetPoint= GetRandomPos(idx);

                Prop.Pos = new FixVector3(targetPoint.x, Prop.Pos.y, targetPoint.y);
            }
            else
            {
                Prop.Pos = new FixVector3(allWayPoint[idx].x, Prop.Pos.y, allWayPoint[idx].y);
            }
        }
        // The target is chosen before facing, so the view turns toward the first target.
        SetNewTarget();
        View.UpdatePos();
       View.FaceToPos(targetPos);
    }

    public override void OnEnter(params object[] args)
    {
        base.OnEnter(args);
        View.PlayState(table.AnimState.run);
        // This local copy lets UpdateMove notice when something else flips Prop.IsGoingBack.
        IsGoingBack = Prop.IsGoingBack;
        (unit as Monster).OnSpeedChanged += OnSpeedChanged;
        // The target is recomputed from the current position on every entry, not only at init.
        SetNewTarget();
    }

    public override void OnExit()
    {
        base.OnExit();
        (unit as Monster).OnSpeedChanged -= OnSpeedChanged;
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        UpdateMove();
        UpdateSkill();
    }

    protected virtual void UpdateSkill()
    {
        // After the first valid skill switches to the Skill state, later ChangeState calls for
        // that same state return early, so the first valid skill in list order is the one used.
        for (int i = 0; i < unit.ActiveSkills.Count; i++)
        {
            var skill = unit.ActiveSkills[i];
            if (skill.IsValid())
            {
                fsm.ChangeState(MonsterState.Skill, skill);
            }
        }
    }

    protected void UpdateMove()
    {
        if (Prop.IsGoingBack != IsGoingBack) //折返
        {
            IsGoingBack = Prop.IsGoingBack;
            // Retargeting at once makes the monster turn around this frame instead of finishing
            // its current leg.
            SetNewTarget();
        }

        var isOnTarget = unit.MoveToTarget(targetPos);
        // A 2D distance to the hero below a fixed raw threshold counts as a hit. This is checked
        // every frame, before any arrival handling.
        if (FixVector2.Magnitude(BattleFunc.ToFixVector2(unit.Prop.Pos - battle.Hero.Prop.Pos)) < Fix64.FromRaw(2048))
        {
            HitHero();
            return;
        }
        // Corner events fire only on a frame where the target is reached at a corner of the
        // current route.
        if (isOnTarget && way.IsOnCorner(unit, wayPoint))
        {
            (unit as Monster).DispatchAcrossCorner();
        }

        if (isOnTarget)
        {
            var curIdx = battle.Map.InPathIndex(unit);
            var heroIdx = battle.Map.InPathIndex(BattleFunc.ToFixVector2(battle.Hero.Prop.Pos));

            // Being past the hero on the path, or at the last valid index, counts as reaching the
            // hero. For example, curIdx 12 with heroIdx 10 hits.
            if (curIdx > heroIdx || curIdx == battle.Map.ValidEndIndex)
            {
                HitHero();
                return;
            }

            if (curIdx == 0) //洞口
            {
                // Back at the path start, the going-back state ends: RemoveBuff is called with the
                // listed id, and both direction flags are reset so the monster heads forward
                // again.
                unit.BuffManager.RemoveBuff(new[] { 16 }, 1000);
                Prop.goingBack = 0;
                IsGoingBack = false;
            }

            SetNewTarget();
        }
    }

    /// <summary>
    /// Damages the hero by the definition's damage, despawns the monster and marks it dead. Callers
    /// return right after, so no more movement happens this frame.
    /// </summary>
    void HitHero()
    {
        battle.Hero.ChangeLife(-Prop.MonsterDefine.Damage);
        battle.Actions.DespawnMonster(unit as Monster, false);
        unit.IsDead = true;
        battle.BattleLog.LogFileUnit(unit, "move end");
    }




    /// <summary>
    /// Routed monsters target the next or previous corner, depending on direction, clamped to the
    /// list bounds. Way 3 monsters target a random point a random number of path grids ahead or
    /// behind, never past the neighbouring corner's path index. For example, at index 20 going
    /// forward with a draw of 3 and the next corner at index 22: idx = min(23, 22) = 22.
    /// </summary>
    public void SetNewTarget()
    {
        if (Prop.MonsterDefine.Way != 3)
        {
            var idx = Prop.IsGoingBack ? way.GetPrevCorner(unit, wayPoint) : way.GetNextCorner(unit, wayPoint);
            idx = BattleFunc.Clamp(idx, 0, wayPoint.Count - 1);
            targetPos = wayPoint[idx];
        }
        else
        {
            var config = ResManager.Config.GetCommon();
            var min = config.SpawnMonsterRandomGrid[0];
            var max = config.SpawnMonsterRandomGrid[1];
            var distIdxAdd = battle. Random.Next(min, max);

            var pathIdx = battle.Map.InPathIndex(unit);
            int idx;
            if (Prop.IsGoingBack)
            {
                idx = pathIdx - distIdxAdd;
                var cornerIdx = way.GetPrevCorner(unit, wayPoint);
                cornerIdx = BattleFunc.Clamp(cornerIdx, 0, wayPoint.Count - 1);
                cornerIdx = battle.Map.InPathIndex(wayPoint[cornerIdx]);

                idx = Math.Max(idx, cornerIdx);
            }
            else
            {
                idx = pathIdx + distIdxAdd;
                var cornerIdx = way.GetNextCorner(unit, wayPoint);
                cornerIdx = BattleFunc.Clamp(cornerIdx, 0, wayPoint.Count - 1);
                cornerIdx = battle.Map.InPathIndex(wayPoint[cornerIdx]);

                idx = Math.Min(idx, cornerIdx);
            }

            // The final clamp bounds the index to 0..ValidEndIndex.
            idx = BattleFunc.Clamp(idx, 0, battle.Map.ValidEndIndex);
            targetPos = GetRandomPos(idx);
        }
    }

    /// <summary>
    /// Adds independent random x and y offsets, each drawn between raw fixed-point bounds of equal
    /// size and opposite sign, to the path point at index.
    /// </summary>
    public FixVector2 GetRandomPos(int index)
    {
        Fix64 randomX = battle.Random.Next(Fix64.FromRaw(-1900), Fix64.FromRaw(1900));
        Fix64 randomY = battle.Random.Next(Fix64.FromRaw(-1900), Fix64.FromRaw(1900));
        return new FixVector2(allWayPoint[index].x + randomX, allWayPoint[index].y + randomY);
    }




    /// <summary>
    /// Moves the monster dist path grids at once (a negative value moves it back), clamped to
    /// 0..ValidEndIndex, then refreshes the view and the target. For example, index 5 with dist -8
    /// lands on index 0.
    /// </summary>
    public void TranMonster(int dist)
    {
        Monster monster = unit as Monster;
        int idx = battle.Map.InPathIndex(unit);
        idx += dist;
        idx = BattleFunc.Clamp(idx, 0, battle.Map.ValidEndIndex);

        monster.Prop.Pos = new FixVector3(allWayPoint[idx].x, monster.Prop.Pos.y, allWayPoint[idx].y);
        monster.View.UpdatePos();
        SetNewTarget();
    }

    void OnSpeedChanged()
    {
        // Animation speed is the ratio of current to panel move speed, so a monster slowed to half
        // speed plays run at 0.5.
        View.PlayState(table.AnimState.run, (float)(Prop.MoveSpd / Prop.PanelMoveSpd));
    }

}
