/// <summary>
/// this class used to store the information of an item and whether it has changed
/// </summary>
public class ItemInformation
{
	public uint item_id;
    public bool isSuit;
	public bool bChange = false;
}
