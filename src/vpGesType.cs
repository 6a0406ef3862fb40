/// <summary>
/// Direction codes 1 to 4, kSumbit 5, with kCount set to 6.
/// </summary>
public enum vpGesType : int
{
	kNone = 0,
	kUp = 1,
	kDown = 2,
	kLeft = 3,
	kRight = 4,
	kSumbit = 5,
	kCount = 6
};
