/// <summary>
/// Selects which currency a money controller covers: All, Bgold or Gold.
/// </summary>
public enum MoneyControllerType:int
{
	All = 0,
	Bgold,
	Gold
}
