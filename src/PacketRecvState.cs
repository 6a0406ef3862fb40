/// <summary>
/// Packet receive state values None, Heading and Bodying, numbered 0 to 2.
/// </summary>
public enum PacketRecvState : int
{
    None = 0,
    Heading,
    Bodying,
};
