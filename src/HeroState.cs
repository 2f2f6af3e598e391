// Hero state machine: one <Name>State class per value (StandState, SkillState, HeroRunState); numbers shared with the other unit state enums.
public enum HeroState
{
    Stand = 0,
    Skill = 1,
    HeroRun = 3,
}
