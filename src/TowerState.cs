/// <summary>
/// 塔的状态机状态。StateMachine.Create 按值名实例化 &lt;名字&gt;State 类。
/// Stand/Skill/Stun share their numbers with HeroState (StandState changes to TowerState.Skill for heroes too).
/// </summary>
public enum TowerState
{
    Stand = 0,
    Skill = 1,
    Stun = 2,
}
