/// <summary>
/// Moves the hero one path grid at a time, forward or backward as set by the flag passed on entry.
/// Each update steps toward the target grid. On arrival it updates the map, lets hero-move
/// listeners ask for a stop, and adds or subtracts the grid's move cost from the hero's move
/// points. Going back always stops after one grid. Going forward continues until a listener stops
/// it or the last path grid is reached, then the hero returns to Stand.
/// </summary>
public class HeroRunState : IState
{

    Battle battle;
    UnitView View;
    HeroProperty Prop;
    int targetIdx;
    bool IsGoingBack;

    Map map;

    public override void OnInit(params object[] args)
    {
        base.OnInit(args);
        unit = args[0] as Unit;
        battle = unit.battle;
        Prop = unit.Prop as HeroProperty;
        map = battle.Map;
        View = unit.View;
    }

    public override void OnEnter(params object[] args)
    {
        base.OnEnter(args);
        View.PlayState(table.AnimState.run);
        IsGoingBack = (bool)args[0];
        var idx = map.InPathIndex(unit);
        targetIdx = IsGoingBack ? idx - 1 : idx + 1;
  
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        // The clamp keeps the index inside the path, so going back from index 0 targets grid 0
        // itself.
        targetIdx = BattleFunc.Clamp(targetIdx, 0, map.Path.Count - 1);
        var targetGrid = map.Path[targetIdx];
        var isOnTarget = unit.MoveToTarget(new FixVector2(targetGrid.x, targetGrid.y));
        if (isOnTarget)
        {
            map.MoveTo(targetGrid);
            map.View.RefreshPath();

            var isStopInTower = false;
            // Listeners may set isStopInTower through the ref parameter to end the run on this
            // grid.
            battle.BattleEvent.DispatchHeroMove(targetGrid, ref isStopInTower);

            var costPoint = map.GetCostMovePoint(targetGrid);

            Hero hero = unit as Hero;
            if (IsGoingBack)
            {
                hero.Prop.MovePoint += costPoint;
            }
            else
            {
                hero.Prop.MovePoint -= costPoint;
            }

            // Going back always ends here after a single grid, because IsGoingBack alone satisfies
            // the condition.
            if (isStopInTower || targetIdx == map.Path.Count - 1 || IsGoingBack)
            {
                if (IsGoingBack)
                {
                    map.Move(null);
                }

                map.View.RefreshPath();
                fsm.ChangeState(HeroState.Stand);
            }
            else
            {
                // Advance to the next grid; the hero keeps running on the next update without
                // re-entering the state.
                targetIdx++;
            }
        }
    }
}
