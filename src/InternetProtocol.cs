// Address family NetSocket connects with (NetClientImpl picks it from the server address).
public enum InternetProtocol
{
    /// <summary>
    /// IPV4 is the zero default.
    /// </summary>
    IPV4,
    IPV6,
}
