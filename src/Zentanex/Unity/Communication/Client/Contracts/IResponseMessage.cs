/*
 * Contract for a response message that fills its data from a byte buffer.
 */
namespace Zentanex.Unity.Communication.Client.Contracts
{
    public interface IResponseMessage
    {
        void FillData(byte[] buffer);
    }
}
