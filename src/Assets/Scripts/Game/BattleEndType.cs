// Why a battle ended (StatSystem).
public enum BattleEndType
{
    Normal,
}
