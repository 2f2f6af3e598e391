// Source of a map limit (MapLimit); read as an int from map files.
public enum EnumLimitType
{
    ConfigTableLimit,
}
