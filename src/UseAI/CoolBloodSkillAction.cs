/// <summary>
/// 冷血被动技能
/// 击杀时 为自身添加指定Buff
/// ActionArgs: BuffID, BuffDuration
/// </summary>
public class CoolBloodSkill : PassiveSkillAction
{
    public CoolBloodSkill()
    { }
    public override void OnNormalAttackLand(Unit target, Fix64 damage)
    {
        // Adds the buff from ActionArgs1[0], with duration ActionArgs[1], to its own unit only
        // when the normal attack left the target dead.
        if (!target.IsDead) return;
        var buffId = (int)ActionDefine.ActionArgs1[0];
        var buffDuration = ActionArgs[1];
        unit.BuffManager.AddBuff(unit, buffId, buffDuration, Level);
    }
}
