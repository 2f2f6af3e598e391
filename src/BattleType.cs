// Kind of battle being started (BattleSystem).
public enum BattleType
{
    Pve,
    /// <summary>
    /// Replays have one value per mode, so a PvE replay and a PvP replay stay distinct.
    /// </summary>
    ReplayPve,
    Test,
    Pvp,
    ReplayPvp,
}
