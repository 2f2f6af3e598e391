// States of the battle input state machine; StateMachine.Create makes a <Name>State for each value, so every value has its class.
public enum InputState
{
    Normal,
    Replay,
    DragMonster,
    DragTower,
    DragHero,
    DragSkill,
    DragProp,
    SelectTowerIcon,
    SelectSkillIcon,
    SelectProp,
    SelectTower,
    SelectHero,
}
