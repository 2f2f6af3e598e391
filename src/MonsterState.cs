/// <summary>
/// 怪物的状态机状态（MonsterRunState / SkillState / StunState）。
/// Skill and Stun have the same numbers in every unit FSM (Buff and Actions change to them by number).
/// </summary>
public enum MonsterState
{
    MonsterRun = 0,
    Skill = 1,
    Stun = 2,
}
