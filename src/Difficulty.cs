/// <summary>
/// Difficulty levels start at 1, so kCount is 4, not 3.
/// </summary>
public enum Difficulty : int
{
    kEasy = 1,
    kNormal = 2,
    kHard = 3,
    kCount,
};
