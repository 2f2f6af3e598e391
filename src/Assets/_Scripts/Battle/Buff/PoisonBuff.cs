/*
 * Deals periodic damage. Create books the first tick one interval later, and each Poison tick
 * books the next before hitting the monster for damageValue times the stack count, stopping once
 * the unit or the buff dies.
 */
using table;

public class PoisonBuff : BuffAction
{
    private Fix64 damageValue;
    private DamageType damageType;

    public PoisonBuff()
    {
    }


    public void InitArgs(Fix64 damage, DamageType damageType)
    {
        damageValue = damage;
        this.damageType = damageType;
    }

    public override void Create()
    {
        base.Create();
        battle.BattleTimer.TimeOut(Fix64.FromRaw(2048L), Poison);
    }

    public void Poison()
    {
        if (unit.IsDead || buff.IsDead)
            return;
        
        battle.BattleTimer.TimeOut(Fix64.FromRaw(2048L), Poison);
        battle.Actions.Damage(buff.Source, unit as Monster, damageValue*buff.OverlayCount , damageType);
    }
}
