// Map weather; read as an int from map files.
public enum EnumMapAir
{
    /// <summary>
    /// Map files store the number, and 0 means no weather.
    /// </summary>
    none,
    Rain,
    Snow,
    WindSnow,
}
