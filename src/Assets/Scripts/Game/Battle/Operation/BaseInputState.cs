/*
 * Base class for the battle input states. OnInit expects args[0] to be the Battle and args[1] to
 * be the BattleInput, and caches that BattleInput's BattleController.
 */
using HedgehogTeam.EasyTouch;

public class BaseInputState : IState
{
    protected BattleInput battleInput;
    protected BattleController battleController;
    protected Battle battle;
    public override void OnInit(params object[] args)
    {
        battle = args[0] as Battle;
        battleInput = args[1] as BattleInput;
        battleController = battleInput.BattleController;
    }
}
