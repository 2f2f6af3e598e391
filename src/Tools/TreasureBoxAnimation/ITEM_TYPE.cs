// Item type code of the chest-opening animation, compared with the int ItemDefine.item_type (ChestController):
// GIFTBOX is the fixed chest (table.ItemDefine.type.Chest).
public static class ITEM_TYPE
{
    public const int GIFTBOX = (int)table.ItemDefine.type.Chest;
}
