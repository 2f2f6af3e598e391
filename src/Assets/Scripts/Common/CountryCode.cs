// Country of a player flag; only ToString() of a cast number is used (Common.GetFlagSprite).
public enum CountryCode
{
}
