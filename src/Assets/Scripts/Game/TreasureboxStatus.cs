// PvP chest slot status (player.Treasurebox.status).
public enum TreasureboxStatus
{
    Lock,
    Wait,
}
