/*
 * Moves the hero's temporary path while the player drags. Each swipe or drag event turns the touch
 * into a grid cell and tries to extend the path one cell toward it through Map.MoveTemp. When the
 * step is refused, a prohibited marker is shown. Releasing the touch switches to SelectHero, and
 * OnExit detaches the EasyTouch handlers, turns swiping back on and hides the marker.
 */
using HedgehogTeam.EasyTouch;
using UnityEngine;
using PathologicalGames;

/// <summary>
/// 拖拽英雄移动的状态
/// </summary>
public class DragHeroState : BaseInputState
{
    Transform invalidMove = null;
    public DragHeroState()
    {
    }

    public override void OnEnter(params object[] args)
    {
        EasyTouch.On_Swipe += On_Swipe;
        EasyTouch.On_Drag += On_Swipe;
        EasyTouch.On_TouchUp += On_TouchUp;
        battleInput.SwipeEnable = false;

        // The move points are saved only when no temporary path exists yet, so re-entering the
        // drag partway along a path keeps the value from before the first step.
        if(!battle.Map.HasTempMove())
        {
            battle.Hero.Prop.OrigalMovePoint = battle.Hero.Prop.MovePoint;
        }
        

    }

    public override void OnExit()
    {
        EasyTouch.On_Swipe -= On_Swipe;
        EasyTouch.On_Drag -= On_Swipe;
        EasyTouch.On_TouchUp -= On_TouchUp;
        battleInput.SwipeEnable = true;
      

          if (invalidMove != null)
        {
            invalidMove.gameObject.SetActive(false);
        }


    }

    void On_TouchUp(Gesture gesture)
    {
        fsm.ChangeState(InputState.SelectHero, battle.Hero);
    }

    void On_Swipe(Gesture gesture)
    {
        OnDragHero(gesture);
    }

    void OnDragHero(Gesture gesture)
    {
        FixVector2 pos = battleInput.ScreenToWorldPos(gesture.position);
        BattleGrid targetGrid = BattleFunc.GetGridPos(pos);
        BattleGrid lastPath = battle.Map.GetPathEndPoint(false);

        // Equal cells mean the finger has not left the end of the path, so nothing moves.
        if (targetGrid == lastPath)
        {
            return;
        }

        Dir dir;
        // The axis with the larger difference wins and ties go vertical. From end (2,3) to target
        // (5,4) the result is Right; from (2,2) to (3,3) it is Up.
        if (Mathf.Abs(targetGrid.x - lastPath.x) > Mathf.Abs(targetGrid.y - lastPath.y))
        {
            if(targetGrid.x > lastPath.x)
                dir = Dir.Right;
            else
            dir = Dir.Left;
        }
        else
        {
            if (targetGrid.y > lastPath.y)
                dir = Dir.Up;
            else
              dir = Dir.Down;
        }

      

        // Only one MoveTemp call is made per event, however far away the target cell is.
        int pathCount = battle.Map.MoveTemp(dir);

        // Results -1 to -4 show the marker on the cell one step past the last path cell in dir;
        // any other result hides the marker and plays the move sound.
        if (pathCount == -1 ||
            pathCount == -2 ||
            pathCount == -3 ||
            pathCount == -4)
        {
            BattleGrid preGrid = battle.Map.Path[battle.Map.Path.Count - 1];
            BattleGrid testPath = BattleFunc.GoTo(preGrid, dir);
            if (invalidMove == null)
            {
                // The marker is taken from the Effect pool once and reused for the rest of this
                // state object's life.
                invalidMove = PoolManager.Pools["Effect"].Spawn("prohibited");
            }
            invalidMove.gameObject.SetActive(true);
            invalidMove.transform.position = new Vector3(testPath.x, 0, testPath.y);
        }
        else
        {
            if (invalidMove != null)
            {
                invalidMove.gameObject.SetActive(false);
            }
            AudioManager.Instance.PlaySound("Fight_Move");
        }
    }

}
