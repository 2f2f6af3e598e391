// Kind of a recorded player input in a battle log (BattleRecord.Record); sent to the server as an int.
public enum InputType
{
    BuildingTower,
    UseSkill,
    UseItem,
    SellTower,
    UpgradeTower,
    MoveHero,
    SpawnWave,
    DoEvent,
    Quit,
    BuySlot,
    BuyTimeCount,
    Reborn,
}
