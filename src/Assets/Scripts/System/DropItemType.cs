// Battle drop kind; HeroExp is the item id of hero experience in the win rewards (PveSystem); item 3 is the hero-exp item (ItemSystem.AddItem, BattleEndController).
public enum DropItemType
{
    HeroExp = 3,
}
