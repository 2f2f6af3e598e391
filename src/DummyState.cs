/// <summary>
/// 技能召唤的假单位（地图效果）的状态机状态：DummySkillState 按间隔施放它的第一个主动技能
/// </summary>
public enum DummyState
{
    DummySkill = 0,
}
