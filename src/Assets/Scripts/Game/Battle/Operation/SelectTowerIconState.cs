/*
 * Waits after a tower icon is chosen; the next touch start tries to begin a tower drag for the
 * sample tower's define id.
 */
using HedgehogTeam.EasyTouch;

/// <summary>
/// 选中造塔按钮的状态
/// </summary>
public class SelectTowerIconState : BaseInputState
{
    public SelectTowerIconState()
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

    void On_TouchStart(Gesture gesture)
    {
        bool canDrag = battleInput.OnBeginDragTower(gesture.position, battleInput.CurSampleTower.Prop.TowerDefine.id);
        // A refused drag ends the icon selection and returns input to Normal, in the same way as
        // SelectSkillIconState.
        if (!canDrag)
        {
            battleController.EndDragUnitSkill();
            fsm.ChangeState(InputState.Normal, false);
        }
    }

}
