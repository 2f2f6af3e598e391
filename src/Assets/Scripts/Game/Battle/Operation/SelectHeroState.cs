/*
 * Input state while a hero is selected. OnEnter takes the hero from args[0], shows its function
 * panel and hides the battle UI nodes. For the player's own hero, a touch on a hero starts a drag,
 * and a tap cancels the move only when no temporary path is pending. For any other hero, a tap
 * hides the panel and returns to Normal.
 */
using HedgehogTeam.EasyTouch;
using UnityEngine;
using table;
using DG.Tweening;

/// <summary>
/// 选中英雄的状态
/// </summary>
public class SelectHeroState : BaseInputState
{
    private Hero hero;
    public SelectHeroState()
    {
    }

    public override void OnEnter(params object[] args)
    {
        hero = args[0] as Hero;
        battleController.SetHeroFuncVisible(hero, true);
        EasyTouch.On_TouchStart += On_TouchStart;
        EasyTouch.On_SimpleTap += On_SimpleTap;
        AudioManager.Instance.PlaySound("Door_Click");

        battleInput.BattleController.SetUINodeVisible(false);
    }


    public override void OnExit()
    {
        EasyTouch.On_TouchStart -= On_TouchStart;
        EasyTouch.On_SimpleTap -= On_SimpleTap;

    }

    public void On_TouchStart(Gesture gesture)
    {
        Unit unit = battleInput.GetTouchUnit(gesture.position);
        // The touched Hero is not compared with the selected one, so any Hero unit starts the drag
        // while the selected hero is the player's own.
        if(unit is Hero && hero == battle.Hero)
        {
            battleInput.OnBeginDragHero();
        }
    }

    public void On_SimpleTap(Gesture gesture)
    {       
        if (hero == battle.Hero)
        {
            if (!battle.Map.HasTempMove())
            {
                battleController.CancelMove();
            }
        }
        else
        {
            battleController.SetHeroFuncVisible(hero, false);
            battleController.SetUINodeVisible(true);
            battleInput.ChangeState(InputState.Normal);
            battleController.OnclickGround();
        }
    }
    


}
