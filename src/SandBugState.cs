/// <summary>
/// 沙虫（怪物 50）的状态机状态：钻地跑 / 出土站立，加上与 MonsterState 同号的 Skill 和 Stun，
/// since Monster.Init configures triggers from MonsterState.Skill/Stun and buffs stun it by MonsterState.Stun.
/// </summary>
public enum SandBugState
{
    SandBugRun = 0,
    Skill = 1,
    Stun = 2,
    SandBugStand = 3,
}
