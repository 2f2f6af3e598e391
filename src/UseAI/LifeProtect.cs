/// <summary>
/// While alive, raises any life change that leaves life at or below ActionArgs[0] by ActionArgs[1],
/// then clamps it to 0..maxLife; subscribes in Create and unsubscribes in Destroy.
/// </summary>
public class LifeProtect : PassiveSkillAction
{
    public LifeProtect()
    { }

    public override void Create()
    {
        battle.BattleEvent.LifeChangedEvent += OnLifeChanged;
    }

    public override void Destroy()
    {
        base.Destroy();
        battle.BattleEvent.LifeChangedEvent -= OnLifeChanged;
    }

    private void OnLifeChanged(ref int life, int maxLife)
    {
        if (IsDead)
        {
            return;
        }
        if (life <= (int)ActionArgs[0])
        {
            //增加血量
            life = life + (int)ActionArgs[1];
        }

        life = BattleFunc.Clamp(life, 0, maxLife);
    }
}
