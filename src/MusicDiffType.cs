/// <summary>
/// Music difficulty codes: NONE 0, then EASY, NORMAL, HARD as 1 to 3.
/// </summary>
public enum MusicDiffType : int 
{
    NONE = 0,
	EASY = 1,
	NORMAL = 2,
	HARD = 3
};
