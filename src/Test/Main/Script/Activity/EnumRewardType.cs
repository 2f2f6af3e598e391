// Invite-friend reward category (rewardType sent by the server).
public enum EnumRewardType
{
    PlayerNumber,
    PlayerLevel,
    HeroNumber,
}
