/// <summary>
/// Gesture kinds from kNone 0 through kTapEnding 15; kCount, 16, includes kNone in the tally.
/// </summary>
public enum GestureType : int
{
    kNone = 0,
    kTap,   // 点击
    kDoubleTap,
    kArrowRight,
    kArrowUp,
    kArrowLeft,
    kArrowDown,
    kArrowUpRight,
    kArrowUpLeft,
    kArrowDownLeft,
    kArrowDownRight,
    kArrowDoubleUp,
    kArrowDoubleDown,
    kArrowDoubleSeparate,
    kArrowDoubleMerge,
    kTapEnding,
    kCount
};
