// Ids of the requests LoginManager and NetManager send (see MessageId).
public enum C2S
{
    CheckVersion = (int)MessageId.CheckVersion,
    Ping = (int)MessageId.Ping,
}
