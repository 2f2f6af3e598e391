/*
 * Picks a unit by tap for BattleTest. Taps on empty ground do nothing, and taps on a hero are
 * refused with a red tip. Any other unit goes to BattleTest.SelectUnit, and the state stays active
 * for further picks.
 */
using HedgehogTeam.EasyTouch;
using UnityEngine;

/// <summary>
/// 选中单位的状态
/// </summary>
public class SelectUnitState : BaseInputState
{
    public SelectUnitState()
    {
    }

    public override void OnEnter(params object[] args)
    {
        base.OnEnter(args);
        EasyTouch.On_SimpleTap += On_SimpleTap;

    }

    public override void OnExit()
    {
        base.OnExit();
        EasyTouch.On_SimpleTap -= On_SimpleTap;


    }

    void On_SimpleTap(Gesture gesture)
    {
        Unit unit = battleInput.GetTouchUnit(gesture.position);
        if (unit == null) return;
        if (unit is Hero)
        {
            UIManager.Instance.Tips.TipsRed("不能选择英雄");
            return;
        }
        UIManager.GetUI<BattleController>(UIPanel.Battle).BattleTest.SelectUnit(unit);


    }


}
