// Daily sign-in icon state.
public enum EnumSignType
{
    Get,
    Reach,
    Approach,
}
