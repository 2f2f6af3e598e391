// Map brush (tile) kind; read as an int from map files (MapInfoLoad) and ToString() names objects.
public enum EnumBrushType
{
    Posion,
    Stage,
    Base,
    BlueHoly,
    PurpleHoly,
    Swamp,
    Treasurebox,
    NeutralTower,
    none,
    NineDecorate,
    FourDecorate,
    WaterFourDecorate,
    Bone,
    Statue,
}
