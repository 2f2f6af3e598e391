// Game language (Setting.Language, SettingSave.Language); cast to Zalsatra.Localize_language, which keeps the same numbers.
public enum LanguageType
{
    Chinese,
    English,
    Chinese_Hongkong,
}
