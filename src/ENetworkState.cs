// Connection state of NetSocket / NetConnection / NetClientImpl; a new socket starts UnInitial (0).
public enum ENetworkState
{
    /// <summary>
    /// Keep this first: a new socket starts from the zero value.
    /// </summary>
    UnInitial,
    Connecting,
    Connected,
    Closing,
    Closed,
}
