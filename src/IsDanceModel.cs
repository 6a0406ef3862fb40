/// <summary>
/// Dance model choice numbered from 1: None, Local_Dance, NetWork_Dance.
/// </summary>
public enum IsDanceModel : int{
	None = 1,
	Local_Dance = 2,
	NetWork_Dance = 3
}
