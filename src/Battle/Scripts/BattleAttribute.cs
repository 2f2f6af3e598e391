/// <summary>
/// 战斗信息面板显示的属性（攻击类型、攻速、移速）
/// </summary>
public enum BattleAttribute
{
    None = 0,
    Attack = 1,
    AttackPhysics = 2,
    AttackMagic = 3,
    AttackReal = 4,
    AttackSpeed = 5,
    MoveSpeed = 6,
}
