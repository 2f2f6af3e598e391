/*
 * Passes a tower drag on to BattleInput. Swipe and drag events call OnDragTower with the screen
 * position, and releasing the touch calls OnEndDragTower. Swiping stays off while the state is
 * active.
 */
using HedgehogTeam.EasyTouch;
using UnityEngine;

/// <summary>
/// 拖拽造塔的状态
/// </summary>
public class DragTowerState : BaseInputState
{
    public DragTowerState()
    {
    }

    public override void OnEnter(params object[] args)
    {
        EasyTouch.On_TouchUp += On_TouchUp;
        EasyTouch.On_Swipe += On_Swipe;
        EasyTouch.On_Drag += On_Swipe;
        battleInput.SwipeEnable = false;
    }


    public override void OnExit()
    {
        EasyTouch.On_TouchUp -= On_TouchUp;
        EasyTouch.On_Swipe -= On_Swipe;
        EasyTouch.On_Drag -= On_Swipe;
        battleInput.SwipeEnable = true;
    }


    void On_TouchUp(Gesture gesture)
    {
        battleInput.OnEndDragTower(gesture.position);

    }

    void On_Swipe(Gesture gesture)
    {
        battleInput.OnDragTower(gesture.position);
    }
}
