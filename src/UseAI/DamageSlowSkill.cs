/// <summary>
/// Deals bonus damage to a slowed target after a normal attack: damage × ActionArgs[0]/100 × slow
/// percent. Speed 6 of panel 10 gives 40; damage 100 with arg 1 gives 40.
/// </summary>
public class DamageSlowSkill : PassiveSkillAction
{
    public DamageSlowSkill()
    { }

    public override void OnNormalAttackLand(Unit target, Fix64 damage)
    {
        if (target.IsDead)
            return;

        var target1 = target as Monster;
        if (target1.Prop.MoveSpd >= target1.Prop.PanelMoveSpd) return;

        Fix64 slow = (target1.Prop.PanelMoveSpd - target1.Prop.MoveSpd) / target1.Prop.PanelMoveSpd * 100;

        Fix64 damageValue = (damage * ActionArgs[0] / 100 * slow);
        table.DamageType damageTarget = unit.Prop.GetNormalDamageType();
        battle.Actions.Damage(unit, target as Monster, damageValue, damageTarget);
    }
}
