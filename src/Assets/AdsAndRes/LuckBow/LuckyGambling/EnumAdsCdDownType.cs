// What a rewarded-ad button speeds up.
public enum EnumAdsCdDownType
{
    none,
    tech,
    prop,
}
