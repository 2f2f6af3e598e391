// State machine of the sand bug (monster 50). It also holds Skill and Stun, which SandBugStandState/Buff reach as MonsterState.Skill/Stun.
public enum SandBugState
{
    SandBugStand = 0,
    Skill = 1,
    Stun = 2,
    SandBugRun = 3,
}
