// Item type code of the chest-opening animation, compared with the int ItemDefine.item_type (ChestController):
// GIFTBOX is the fixed chest (ItemType.Chest).
public static class ITEM_TYPE
{
    public const int GIFTBOX = ItemType.Chest;
}
