/// <summary>
/// Casts the unit's first active skill over and over at a fixed interval: entering schedules
/// DoSkill on the battle's timer, and each DoSkill call schedules the next one, so the loop stops
/// only when the unit is dead.
/// </summary>
public class DummySkillState : IState
{
    ActiveSkill activeSkill;
    BattleTimer battleTimer;
    Fix64 interval;
    public override void OnInit(params object[] args)
    {
        base.OnInit(args);
        unit = args[0] as Unit;
        interval = (Fix64)args[1];
      
    }

    public override void OnEnter(params object[] args)
    {
        base.OnEnter();
        activeSkill = unit.ActiveSkills[0];
        battleTimer = activeSkill.battle.BattleTimer;
        battleTimer.TimeOut(interval, DoSkill);
    }

    public void DoSkill()
    {
        if (unit.IsDead) { return; }
        activeSkill.StartAction();
        battleTimer.TimeOut(interval, DoSkill);
    }

}
