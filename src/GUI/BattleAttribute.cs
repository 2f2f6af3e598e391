// Attribute shown in battle info panels.
public enum BattleAttribute
{
    None,
    Attack,
    AttackPhysics,
    AttackMagic,
    AttackReal,
    AttackSpeed,
    MoveSpeed,
}
