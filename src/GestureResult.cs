/// <summary>
/// Gesture result values numbered 0 to 5; kCount, 6, counts them.
/// </summary>
public enum GestureResult : int
{
    kMiss = 0,
    kGood,
    kGreat,
    kPerfect,
    kGoodBetter,
    kCritical,
    kCount,
};
