/// <summary>
/// Camera look-at targets numbered 0 to 3; KCount is 4.
/// </summary>
public enum ICameraLookAtPoint : int
{
    KNone = 0,
    KTeamCenter,
		KPlayer,
		KPlayerBody,

    KCount
};
