/*
 * Waits after a skill icon is chosen; the next touch start asks BattleInput to begin dragging the
 * current skill.
 */
using HedgehogTeam.EasyTouch;

/// <summary>
/// 选中技能按钮的状态
/// </summary>
public class SelectSkillIconState : BaseInputState
{
    public SelectSkillIconState()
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
        bool canDrag = battleInput.OnBeginDragSkill(gesture.position, battleInput.CurrentSkill);
        // When the drag is refused, the icon selection ends and input returns to Normal, with
        // false as the argument.
        if (!canDrag)
        {
            battleController.EndDragUnitSkill();
            fsm.ChangeState(InputState.Normal, false);
        }

    }
}
