// Monster state machine: one <Name>State class per value. Numbers are shared by all unit state enums (see FsmState), since Buff/Actions change a unit's state by MonsterState or TowerState.
public enum MonsterState
{
    Skill = 1,
    Stun = 2,
    MonsterRun = 3,
}
