// Id of the PvP battle update BattleRecord sends (see MessageId).
public enum ProtoIndex
{
    PvpBattleUpdate = (int)MessageId.PvpBattleUpdate,
}
