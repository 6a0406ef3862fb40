/*
 * Byte-sized query operations numbered 0 to 10: comparisons, ascending and descending ordering,
 * Take and Skip.
 */
namespace Zentanex.Unity.Communication.Client
{
    public enum QueryType : byte
    {
        None = 0,
        EqualsTo,
        NotEqualsTo,
        OrderBy,
        OrderByDesc,
        Take,
        Skip,
        GreaterThan,
        GreaterThanOrEqualsTo,
        SmallerThan,
        SmallerThanOrEqualsTo
    }
}
