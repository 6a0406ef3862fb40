/*
 * Byte-sized choice of which side wins on refresh: client 0, store 1.
 */
namespace Zentanex.Unity.Communication.Client
{
    public enum RefreshMode : byte
    {
        ClientWins,
        StoreWins
    }
}
