/// <summary>
/// 战斗内拾取物（宝箱）的种类：值就是物品 id（ItemModel.m_id），200002 为金币
/// </summary>
public enum BattleItemType
{
    Gold = 200002,
    Life = 200003,
    MovePoint = 200004,
}
