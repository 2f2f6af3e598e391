/*
 * Waits after a prop button is chosen. The next touch start begins a prop drag with the current
 * prop data, and swiping stays off until the state exits.
 */
using HedgehogTeam.EasyTouch;

/// <summary>
/// 选中陷阱按钮的状态
/// </summary>
public class SelectPropState : BaseInputState
{
    public SelectPropState()
    {
    }

    public override void OnEnter(params object[] args)
    {
        EasyTouch.On_TouchStart += On_TouchStart;
        battleInput.SwipeEnable = false;
    }

    public override void OnExit()
    {
        EasyTouch.On_TouchStart -= On_TouchStart;
        battleInput.SwipeEnable = true;
    }

    public void On_TouchStart(Gesture gesture)
    {
        battleInput.OnBeginDragProp(gesture.position, battleInput.CurrentPropData);
    }


}
