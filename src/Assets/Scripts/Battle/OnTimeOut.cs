/// <summary>
/// 定时器回调（无参数），BattleTimer.TimeOut / NextFrame 用
/// </summary>
public delegate void OnTimeOut();
