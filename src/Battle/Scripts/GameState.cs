/// <summary>
/// 战斗结果。PvP 结算消息里以 int 往返（PvpSystem 写 (int)GameState，BattleEndController 读回）。
/// None is the state of a battle still running.
/// </summary>
public enum GameState
{
    None = 0,
    Win = 1,
    Lose = 2,
    Draw = 3,
}
