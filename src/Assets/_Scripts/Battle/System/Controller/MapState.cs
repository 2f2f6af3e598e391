/// <summary>
/// 地图提示状态（冰冻时间、来怪警告）：BattleInput 用它们的号码给输入状态机配置刷新频率，
/// numbered apart from InputState so that they never throttle an input state.
/// </summary>
public enum MapState
{
    FrozenTime = 100,
    Warning = 101,
}
