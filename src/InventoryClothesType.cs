/// <summary>
/// Inventory category codes set explicitly from 0 to 30, so their values stay fixed if members are
/// reordered; WearItemEnd sits at 21, between Hand and Other.
/// </summary>
public enum InventoryClothesType:int{
	INVILAD = 0,
	All = 1,
	Hair = 2,
	Face = 3,
	Clothes = 4,
	Trousers = 5,
	Shose = 6,
	Accessory = 7,
	Wing = 8,
	Item = 9,
	Suit=10,
	Mask=11,
	Stockings = 12,
	BodyEffect = 13,
	FootEffect = 14,
	WristEffect = 15 ,
	LeftInHand = 16,
	RightInHand = 17,
	UpHead =18,
	Shoulder = 19,
	Hand = 20,
	WearItemEnd =21,
	Other = 22,
    NewGoods = 23,
    SellGoods = 24,
    HandItem = 25,
	OtherItem = 26,
	Effect = 27,
	wish = 28,
    Shose_Stockings = 29,
	Effect_OtherItem = 30
}
