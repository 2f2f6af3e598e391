// Item type codes, compared with the int table.ItemDefine.item_type (also in `switch` cases, so they are int
// constants, not an enum): the codes of table.ItemDefine.type under the names other callers use. ChestFixed and
// ITEM_TYPE_CHEST are the fixed chest (Chest), ChestRandomServer the chest the server opens (ChestRandom).
public static class ItemType
{
    public const int Chest = (int)table.ItemDefine.type.Chest;
    public const int ChestFixed = Chest;
    public const int ITEM_TYPE_CHEST = Chest;
    public const int ChestRandomServer = (int)table.ItemDefine.type.ChestRandom;
    public const int ExpIteam = (int)table.ItemDefine.type.ExpIteam;
}
