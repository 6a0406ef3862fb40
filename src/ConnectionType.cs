/// <summary>
/// Transport choice for a connection: Tcp is 0, Udp is 1.
/// </summary>
public enum ConnectionType : int
{
    Tcp = 0,
    Udp,
};
