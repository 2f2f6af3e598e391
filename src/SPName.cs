// Ids the battle-end panels send: the PvP battle log, and the invasion reborn (InvadeReborn, sent with no body) (see MessageId).
public enum SPName
{
    /// <summary>
    /// These ids are cast from MessageId, so renumbering MessageId changes them too.
    /// </summary>
    CGetpvpbattlelog = (int)MessageId.GetPvpBattleLog,
    CRebornCurrentWave = (int)MessageId.InvadeReborn,
}
