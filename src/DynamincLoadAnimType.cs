/// <summary>
/// Five scene kinds for a dynamic-load animation, numbered 0 to 4.
/// </summary>
public enum DynamincLoadAnimType : int{
	Start = 0,
	DanceScene = 1 ,
	GameLabby = 2,
	WaittingRoom = 3,
	GamePersonalSpace = 4
}
