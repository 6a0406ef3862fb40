/// <summary>
/// Camera effects KNone and KClose_up; KCount, 2, counts both values.
/// </summary>
public enum ICameraEffect : int{
	
	KNone = 0,
	KClose_up = 1,
	KCount
};
