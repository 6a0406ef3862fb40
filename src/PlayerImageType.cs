/// <summary>
/// Player image kinds: SaveImage 0, RecoverImage 1, MallImage 2.
/// </summary>
public enum PlayerImageType:int{
	SaveImage = 0,
	RecoverImage = 1,
	MallImage = 2
}
