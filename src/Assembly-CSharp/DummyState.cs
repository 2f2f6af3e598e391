// State machine of the dummies that skills spawn (Map.cs).
public enum DummyState
{
    DummySkill = 1,
}
