// The numbers every unit state enum shares: Move is MonsterRun/SandBugRun/HeroRun (UnitView).
public enum FsmState
{
    Stand = 0,
    Skill = 1,
    Stun = 2,
    Move = 3,
}
