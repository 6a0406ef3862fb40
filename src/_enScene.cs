/// <summary>
/// Scene identifiers; INVALID is 0, and LoginScene through Stand_alone are 1 to 6.
/// </summary>
public enum _enScene:int{
	INVALID = 0,
	LoginScene,
	GameLabby,
	WaitingRoom,
	DanceGame,
	LoadingScene,
    Stand_alone,
}
