namespace Zalsatra
{
    // Language of the localisation table; the same values, in the same order, as LanguageType (callers cast one to the other).
    public enum Localize_language
    {
        Chinese,
        English,
        Chinese_Hongkong,
    }
}
