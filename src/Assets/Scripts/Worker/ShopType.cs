// Currency of a price; its number is the item id of that currency (WorkerSystem pays with UseItem((int)ShopType.Diamond)): Diamond is the crystal, item 1 (ItemId.Crystal).
public enum ShopType
{
    Diamond = 1,
}
