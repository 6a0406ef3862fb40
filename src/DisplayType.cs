/// <summary>
/// How a server error text (ErrorString "displaytype") is shown: PanelManager.ShowServerErrorPanel
/// shows 1 as a message box and 2 as a bottom tip.
/// </summary>
public enum DisplayType
{
	DISPLAY_BOTTOM = 2,
}
