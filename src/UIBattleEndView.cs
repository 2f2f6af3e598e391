// The result screen's kinds (BattleEnd panel's "type": BattleEndController shows the parts of each).
public class UIBattleEndView
{
    public enum BattleEndType
    {
        None = 0,
        Pve = 1,
        Endless = 2,
        Invade = 3,
        PvP = 4,
    }
}
