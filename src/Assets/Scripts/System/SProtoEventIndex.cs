// Ids of the PvE and invasion requests PveSystem sends (see MessageId).
public enum SProtoEventIndex
{
    /// <summary>
    /// Each value equals its MessageId, so casting a member to int gives the message id itself;
    /// only the names differ, adding a CG prefix.
    /// </summary>
    CGPveBattleStart = (int)MessageId.PveBattleStart,
    CGPveBattleRestart = (int)MessageId.PveBattleRestart,
    CGPveBattleUpdate = (int)MessageId.PveBattleUpdate,
    CGPveBattleEnd = (int)MessageId.PveBattleEnd,
    CGPveBranchBattleEnd = (int)MessageId.PveBranchBattleEnd,
    CGGetPveRank = (int)MessageId.GetPveRank,
    CGGetPveBranchRank = (int)MessageId.GetPveBranchRank,
    CGGetPveBranchFriendRank = (int)MessageId.GetPveBranchFriendRank,
    /// <summary>
    /// The invasion group repeats the PvE start, restart, update and end set, plus
    /// InvadeRemoveLimit.
    /// </summary>
    CGInvadeBattleStart = (int)MessageId.InvadeBattleStart,
    CGInvadeBattleRestart = (int)MessageId.InvadeBattleRestart,
    CGInvadeBattleUpdate = (int)MessageId.InvadeBattleUpdate,
    CGInvadeBattleEnd = (int)MessageId.InvadeBattleEnd,
    CGInvadeRemoveLimit = (int)MessageId.InvadeRemoveLimit,
}
