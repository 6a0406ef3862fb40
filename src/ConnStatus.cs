/// <summary>
/// Connection status values None, Closeing and Closed, numbered 0 to 2.
/// </summary>
public enum ConnStatus : int
{
    None = 0,
    Closeing,
    Closed,
};
