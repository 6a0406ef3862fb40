/// <summary>
/// Camera move states: invaild 0, then move_to and move_back.
/// </summary>
public enum CamerMoveEnum:int{
	invaild = 0,
	move_to,
	move_back
	
}
