// Map theme; read as an int from map files, ToString() names objects.
public enum EnumMapType
{
    /// <summary>
    /// The number also forms resource names, such as backgroundcolour plus the number.
    /// </summary>
    None,
    Mountain,
    Sand,
}
