// Distribution channel (Setting.ChannelType); sent as channel_type.
public enum ChannelType
{
    android,
}
