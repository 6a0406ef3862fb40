/// <summary>
/// Mall tab indices: start page 0, clothes 1, items 2, wishes 3.
/// </summary>
public enum MallMainMenu:int
{
	StartPageMenu = 0,
	ClothesMenu,// = 1
	ItemMenu,
	WishMenu,
}
