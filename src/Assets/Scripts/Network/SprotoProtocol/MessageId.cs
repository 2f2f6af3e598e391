// The one id space of the sproto messages: each message (named after its SprotoType class) has its protocol tag here.
// S2C, C2S, SProtoEventIndex, Proto, SPName, cmd, ProtoIndex, SprotoRpc.RPC_Request and SprotoType.X.tag all refer
// to these values. The numbers marked "fixed" are the literal ids the code sends; the others are assigned here,
// grouped by area, and client and server only have to agree on them. A reply comes back under its request's id.
public enum MessageId
{
    // account, session
    Create = 1,    // fixed
    Login = 2,    // fixed
    CheckVersion = 3,
    Bind = 4,    // fixed
    Kicked = 5,
    Ping = 6,
    PushRegister = 7,
    LuaOut = 8,
    DelayPing = 9,
    DelayReport = 10,
    RobotLogin = 11,
    RobotLoginNotify = 12,
    RobotLoad = 13,
    SyncTime = 14,    // fixed

    // player, items, progression
    LoadPlayer = 100,    // fixed
    UnlockHero = 101,
    RefreshCardSet = 102,    // fixed
    UseItemChest = 103,
    UseItemChestRandom = 104,
    UseItemExpBook = 105,
    GetFriendsInfo = 106,    // fixed
    UseItemRename = 107,    // fixed
    BuyGoods = 108,
    LoadMail = 109,
    MailReceive = 110,
    MailNotify = 111,
    HeroSaveFeature = 112,
    HeroResetFeature = 113,
    TaskUpdate = 114,
    TaskReceive = 115,
    UpgradeTech = 116,
    UpgradeTechFinish = 117,
    UpgradeTechNow = 118,
    GetBattleLog = 119,    // fixed
    AchUpdate = 120,    // fixed
    AchReceive = 121,
    GetPokedex = 122,    // fixed
    UnlockPokedex = 123,    // fixed
    UpgradeAge = 124,
    UpgradeAgeConfirm = 125,
    UpgradeAgeNow = 126,
    ReceiveGuideReward = 127,    // fixed
    ShareReplay = 128,    // fixed
    GetPlayerInfo = 129,    // fixed
    AdsReduceTime = 130,
    OopsNotify = 131,
    RefreshUserInfo = 132,    // fixed
    BindFriend = 133,    // fixed
    GetBindReward = 134,    // fixed
    GetBindFriendInfo = 135,    // fixed
    ReceiveMonthlyCard = 136,    // fixed
    IntroduceGiftNotify = 137,
    GuideUpdate = 138,    // fixed
    SignGetReward = 139,
    SignGetTimestamp = 140,
    CreatePayOrder = 141,
    PayProduct = 142,
    VisitRawPlayer = 143,
    StatBattleEnd = 144,

    // pvp
    PvpMatch = 200,
    PvpMatchNotify = 201,
    CancelPvpMatch = 202,
    PvpReadyNotify = 203,
    ReadyForBattle = 204,
    PvpLoadUpdate = 205,    // fixed
    PvpBattleStartNotify = 206,
    PvpBattleUpdate = 207,
    PvpBattleUpdateNotify = 208,
    PvpBattleFieldNotify = 209,
    PvpBattleEndNotify = 210,
    PvpBattleResult = 211,
    GetPvpBattleLog = 212,    // fixed
    PvpRank = 213,
    PvpRankFriend = 214,
    PvpResetTreasurebox = 215,
    PvpTreasureboxCdtime = 216,
    PvpReplay = 217,
    PvpBuySlot = 218,
    EmojiNotify = 219,
    SendEmoji = 220,
    PvpPropFinishNow = 221,    // fixed
    PvpPropUpgrade = 222,    // fixed
    PvpPropFinish = 223,    // fixed

    // pve, invasions
    PveBattleStart = 300,
    PveBattleRestart = 301,
    PveBattleUpdate = 302,
    PveBattleEnd = 303,
    PveBranchBattleEnd = 304,
    GetPveRank = 305,
    GetPveBranchRank = 306,
    GetPveBranchFriendRank = 307,
    InvadeBattleStart = 310,
    InvadeBattleRestart = 311,
    InvadeBattleUpdate = 312,
    InvadeBattleEnd = 313,
    InvadeBattleNotify = 314,
    InvadeRemoveLimit = 315,
    InvadeReborn = 316,

    // battle log checks
    CheckBattleLogNotify = 400,
    CheckBattleLogRequest = 401,
    CheckBattleLogResponse = 402,
    CheckBattleFieldLogNotify = 403,
    CheckBattleFieldLogRequest = 404,
    CheckBattleFieldLogResponse = 405,
    CheckInvadeLogNotify = 406,
    CheckInvadeLogRequest = 407,
    CheckInvadeLogResponse = 408,

    // gm
    GmDebug = 1020,    // fixed
}
