/*
 * Contract for an outgoing message that serializes itself into a byte array.
 */
namespace Zentanex.Unity.Communication.Client.Contracts
{
    public interface IMessage
    {
        byte[] ToArray();
    }
}
