/// <summary>
/// 定时器回调（带参数），BattleTimer.TimeOut(time, callback, userData...) 用
/// </summary>
public delegate void OnTimeOutWithArgs(params object[] args);
