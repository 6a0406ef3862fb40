/*
 * Byte-sized value type tags, from BYTE 0 through STRING 7.
 */
namespace Zentanex.Unity.Communication.Client
{
    public enum DataTypes : byte
    {
        BYTE = 0,
        BOOL,
        SHORT,
        INT,
        LONG,
        FLOAT,
        DOUBLE,
        STRING
    }
}
