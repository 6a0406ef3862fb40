/*
 * HTTP request method choice: Post is 0 and Get is 1.
 */
namespace Zentanex.Unity.Communication.Client
{

    public enum WebRequestMethods
    {
        Post = 0,
        Get = 1
    }
}
