/*
 * Byte-sized entity change states Added, Changed, Deleted, Unchanged, numbered 0 to 3.
 */
namespace Zentanex.Unity.Communication.Client
{
    public enum EntityState : byte
    {
        Added = 0,
        Changed,
        Deleted,
        Unchanged
    }
}
