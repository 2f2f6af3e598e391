/// <summary>
/// Base for unit states. StateMachine sets fsm and calls these empty virtual hooks, which
/// subclasses override.
/// </summary>
public class IState
{

    public StateMachine fsm;
    public Unit unit;

    public virtual void OnInit(params object[] args)
    {
    }

    public virtual void OnEnter(params object[] args)
    {
    }

    public virtual void OnExit()
    {
    }

    public virtual void OnUpdate()
    {
    }
}
