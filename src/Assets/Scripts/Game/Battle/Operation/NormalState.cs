/*
 * Idle battle input. A touch that starts on the player's own hero begins a hero drag. A tap acts
 * on the unit under it: towers enter SelectTower, monsters show the enemy panel and any hero
 * enters SelectHero. Anything else counts as a tap on the ground.
 */
using HedgehogTeam.EasyTouch;
using UnityEngine;

/// <summary>
/// 平时的状态
/// </summary>
public class NormalState : BaseInputState
{   

    public NormalState()
    {
    }
    public override void OnEnter(params object[] args)
    {
        EasyTouch.On_TouchStart += On_TouchStart;
        EasyTouch.On_SimpleTap += On_SimpleTap;
    }


    public override void OnExit()
    {
        EasyTouch.On_TouchStart -= On_TouchStart;
        EasyTouch.On_SimpleTap -= On_SimpleTap;

    }

    void On_TouchStart(Gesture gesture)
    {
        Unit unit = battleInput.GetTouchUnit(gesture.position);
        // Only the battle's own hero starts a drag; other Hero units can be tapped but not dragged
        // from here.
        if (unit != null && unit is Hero && unit == battle.Hero)
        {
            battleInput.OnBeginDragHero();
        }
    }

    void On_SimpleTap(Gesture gesture)
    {
        Unit unit = battleInput.GetTouchUnit(gesture.position);

        if (unit == null)
        {
            battleController.OnclickGround();
            return;
        }

        if (unit is Tower)
        {
            // Enters SelectTower with the same sequence that BattleGuide.SelectTower uses.
            fsm.ChangeState(InputState.SelectTower, unit);
            battleController.SelectTower(unit.View.transform);
            battleController.OnclickGround();
        }
        else if (unit is Monster)
        {
            battleController.m_battle_info_page.ShowEnemy(unit as Monster);
        }
        else if (unit is Hero)
        {
            fsm.ChangeState(InputState.SelectHero, unit);
        }
        else
        {
            battleController.OnclickGround();

        }

    }

}
