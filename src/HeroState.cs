/// <summary>
/// 英雄的状态机状态。StateMachine.Create 按值名实例化 &lt;名字&gt;State 类，
/// so every value needs a state class (StandState, SkillState, StunState, HeroRunState);
/// Stand/Skill/Stun have the same numbers as TowerState (StandState is shared).
/// </summary>
public enum HeroState
{
    Stand = 0,
    Skill = 1,
    Stun = 2,
    HeroRun = 3,
}
