// Item type codes, compared with the int table.ItemDefine.item_type (also in `switch` cases, so they are int
// constants, not an enum). They follow table.ItemDefine.type: Chest (3) is a fixed chest, ChestRandom (4) one the
// server opens; ITEM_TYPE_CHEST is Chest under its older name.
public static class ItemType
{
    public const int Chest = 3;
    public const int ChestFixed = Chest;
    public const int ITEM_TYPE_CHEST = Chest;
    public const int ChestRandomServer = 4;
    public const int ExpIteam = 5;
}
