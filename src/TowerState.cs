// Tower state machine: one <Name>State class per value; numbers shared with the other unit state enums.
public enum TowerState
{
    Stand = 0,
    Skill = 1,
    Stun = 2,
}
