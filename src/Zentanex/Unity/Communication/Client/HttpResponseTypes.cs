/*
 * Kinds of HTTP response payload, from None 0 to Response 6.
 */
namespace Zentanex.Unity.Communication.Client
{
    public enum HttpResponseTypes
    {
        None,
        Bytes,
        Image,
        String,
        XML,
        Movie,
        Response
    }
}
