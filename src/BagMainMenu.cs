/// <summary>
/// Left and right arrow indices, then the four bag menu tab indices.
/// </summary>
public enum ArrowType:int{
	kLeft = 0,
	kRight = 1,
}

public enum BagMainMenu:int
{
		ClothesMenu = 0,
		AccessoryMenu,// = 1
		ItemMenu,
		OtherMenu
}
