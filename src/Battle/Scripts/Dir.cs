/// <summary>
/// 格子方向（英雄行走、BattleFunc.GetDir/GoTo）
/// </summary>
public enum Dir
{
    Invalid = -1,
    Right = 0,
    Left = 1,
    Up = 2,
    Down = 3,
}
