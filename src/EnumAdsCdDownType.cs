// What a rewarded-ad button speeds up.
public enum EnumAdsCdDownType
{
    tech,
    prop,
    /// <summary>
    /// The zero default is tech, not none.
    /// </summary>
    none,
}
