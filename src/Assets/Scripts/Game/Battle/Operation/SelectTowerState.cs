/*
 * Keeps one tower selected. OnEnter reads the tower from args[0] and shows its blessing. Any tap
 * hides the tower function panel and range, returns to Normal and shows the battle UI again.
 */
using HedgehogTeam.EasyTouch;
using UnityEngine;

public class SelectTowerState : BaseInputState
{
    Tower curTower;
    public SelectTowerState()
    {
    }
    public override void OnEnter(params object[] args)
    {
        curTower = args[0] as Tower;
        HedgehogTeam.EasyTouch.EasyTouch.On_SimpleTap += On_SimpleTap;
        battleInput.ShowBlessing(curTower);
        AudioManager.Instance.PlaySound("Door_Click");
    }

    public override void OnExit()
    {
        EasyTouch.On_SimpleTap -= On_SimpleTap;
        battleInput.HideBlessing();
    }

    /// <summary>
    /// The gesture is never read, so BattleGuide.ResetBattleState can call this with no argument to
    /// clear the selection.
    /// </summary>
    public void On_SimpleTap(Gesture gesture = null)
    {
        battleController.FunctionTower.SetActive(false);
        curTower.SetRangeVisible(false);
        fsm.ChangeState(InputState.Normal, false);
        battleController.SetUINodeVisible(true);
        battleController.OnclickGround();
    }


}
