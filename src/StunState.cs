/// <summary>
/// Holds a unit still: entering plays the stand animation, and with no update logic the unit does
/// nothing until another state is set.
/// </summary>
public class StunState : IState
{
    public override void OnInit(params object[] args)
    {
        base.OnInit(args);
        unit = args[0] as Unit;
    }

    public override void OnEnter(params object[] args)
    {
        base.OnEnter(args);
        unit.View.PlayState(table.AnimState.stand);
    }

    public override void OnExit()
    {
        base.OnExit();
    }

}
