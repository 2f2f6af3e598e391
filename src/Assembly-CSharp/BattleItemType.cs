// Battle pickup kind: the item id of a battle drop (Map.cs casts ItemModel.m_id).
public enum BattleItemType
{
    Gold,
    Life,
    MovePoint,
}
