/// <summary>
/// Game type codes: kNone 0, kNormal 1, kSpecial 2.
/// </summary>
public enum vpGameType : int
{
	kNone = 0,
	kNormal = 1,
    kSpecial = 2,
};
