// Platform name (Common).
public enum EPlatForm
{
    android,
}
