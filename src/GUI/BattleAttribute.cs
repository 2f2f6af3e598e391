// Attribute shown in battle info panels.
public enum BattleAttribute
{
    AttackPhysics,
    AttackMagic,
    AttackReal,
    None,
    Attack,
    AttackSpeed,
    MoveSpeed,
}
