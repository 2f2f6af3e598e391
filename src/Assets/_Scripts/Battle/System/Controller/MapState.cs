// Battle map state flags (cast to int).
public enum MapState
{
    FrozenTime,
    Warning,
}
