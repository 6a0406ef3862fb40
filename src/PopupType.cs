/// <summary>
/// Popup kinds: ItemPop is 0 and ClothesPop is 1.
/// </summary>
public enum PopupType:int
{
	ItemPop = 0,
	ClothesPop
}
